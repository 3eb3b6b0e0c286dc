using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// True when the entered one-time code has all its digits, so the Verify button can be enabled.
/// </summary>
public class IsOtpLengthValidConverter : IValueConverter
{
    /// <summary>
    /// Matches PINLength in PinStepper.xaml.
    /// </summary>
    private const int OtpLength = 4;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is string otp && otp.Length == OtpLength;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
