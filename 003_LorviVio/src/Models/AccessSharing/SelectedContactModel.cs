using Prism.Mvvm;

namespace LorviVio.Models.AccessSharing
{
    /// <summary>
    /// the context of a contact within the system
    /// </summary>
    public class SelectedContactModel : BindableBase
    {
        /// <summary>
        /// Gets or sets Name of the contact
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the contact's number
        /// </summary>
        public string Number { get; set; }
    }
}
