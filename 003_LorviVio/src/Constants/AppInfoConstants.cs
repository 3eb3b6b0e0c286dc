namespace LorviVio.Constants
{
    /// <summary>
    /// Common values between platforms
    /// </summary>
    public class AppInfoConstants
    {
        /// <summary>
        /// Must stay a compile-time constant so it can be used in attributes and other const
        /// expressions.
        /// </summary>
        public const string AppBundleId = "com.velnevel.dranonoremote";//C# static constans cannot be interpolated
        public const string IosGroupId = "group.com.VelneVel.DranoNoRemote";
    }
}
