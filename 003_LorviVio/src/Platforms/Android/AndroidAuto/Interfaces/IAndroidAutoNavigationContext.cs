/*
 * Declares a navigation stack of Android Auto screens that can have its root set, be pushed or
 * popped, be checked for a screen, and be read whole.
 */
using System.Collections.Generic;
using LorviVio.Models;
using LorviVio.Platforms.Android.AndroidAuto.Enums;

namespace LorviVio.Platforms.Android.AndroidAuto.Interfaces
{
    internal interface IAndroidAutoNavigationContext
    {
        /// <summary>
        /// Setting the root, pushing and popping each return a list of screens rather than nothing.
        /// </summary>
        public List<AndroidAutoScreenEnums> SetRootOfNavigationStack(AndroidAutoScreenEnums rootPage);
        public List<AndroidAutoScreenEnums> PushToScreenNavigationStack(AndroidAutoScreenEnums screen);
        public List<AndroidAutoScreenEnums> PopScreenNavigationStack();
        public bool ScreenInNavigationStack(AndroidAutoScreenEnums screen);
        public List<AndroidAutoScreenEnums> GetNavigationStack();
    }
}
