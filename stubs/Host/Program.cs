// The start: `dotnet run --project stubs/Host -- --phone DIR` (or LORVIVIO_PHONE_DIR=DIR) boots the app on a phone
// whose data lives in DIR (an empty or new folder starts clean), prints the screen and reads inputs from stdin.
namespace Host;

static partial class Program
{
    static int Main(string[] args)
    {
        var phoneDir = args.SkipWhile(a => a != "--phone").Skip(1).FirstOrDefault()
                       ?? Environment.GetEnvironmentVariable("LORVIVIO_PHONE_DIR")
                       ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorviVio", "phone");
        PhoneHost host = null;
        Boot(phoneDir, ref host);
        if (host == null)
        {
            Console.Error.WriteLine("The app's entry (stubs/Host/AppEntry.cs) is not in the build yet.");
            return 1;
        }
        using (host)
            new InputLoop(host).Run(Console.In, Console.Out);
        return 0;
    }

    /// <summary>The app's entry (AppEntry.cs): creates the phone and starts the app on it.</summary>
    static partial void Boot(string phoneDir, ref PhoneHost host);
}
