using LorviVio.Interfaces;
using LorviVio.Options;
using SendGrid;
using SendGrid.Helpers.Mail;
using EmailAddress = SendGrid.Helpers.Mail.EmailAddress;

namespace LorviVio.Services
{
    /// <summary>
    /// Service for sending emails to users using SendGrid API.
    /// </summary>
    internal class EmailService : IEmailService
    {
        private readonly ILoggerService _logger;
        private readonly IOptionsProvider _optionsProvider;

        public EmailService(
            ILoggerService loggerService,
            IOptionsProvider optionsProvider)
        {
            _logger = loggerService;
            _optionsProvider = optionsProvider;
        }

        /// <summary>
        /// Sends one message addressed to every recipient; returns false when SendGrid reports a
        /// non-success status or the send throws. Exceptions from building the message, such as a
        /// null body, are not caught here.
        /// </summary>
        public async Task<bool> SendMailAsync(string fromAddress, List<string> toAddresses, string subject, string body)
        {
            // Convert toAddresses to a list of SendGrid EmailAddress objects
            var recipients = new List<EmailAddress>();
            foreach (var address in toAddresses)
            {
                // Every recipient gets the same display name; an empty list gives a message with
                // no recipients.
                recipients.Add(new EmailAddress(address, "DranoNo Remote User"));
            }

            // Create an instance of SendGridClient
            var client = new SendGridClient(_optionsProvider.GetOption<SendGridOptions>()?.ConnectionString);

            // Set the from address
            var sendGridFromAddress = new EmailAddress("no-reply@mail.example", "DranoNo Remote");

            // Set the HTML content
            var htmlContent = "<p>" + body.Replace("\n", "<br>") + "</p>";

            // Create SendGrid message
            var message = MailHelper.CreateSingleEmailToMultipleRecipients(sendGridFromAddress, recipients, subject, body, htmlContent);

            try
            {
                // Send the message
                var response = await client.SendEmailAsync(message);

                // Check if the email was sent successfully
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                // The logger may be null here, so a failed send is still reported as false without
                // a log entry.
                _logger?.LogException(e.Message, e);
                return false;
            }
        }
    }
}
