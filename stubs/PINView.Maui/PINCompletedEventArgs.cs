// Stands in for PINView.Maui's PINCompletedEventArgs: the PIN entered.
namespace PINView.Maui;

public class PINCompletedEventArgs : EventArgs
{
    public PINCompletedEventArgs(string pin)
    {
        PIN = pin;
    }

    public string PIN { get; }
}
