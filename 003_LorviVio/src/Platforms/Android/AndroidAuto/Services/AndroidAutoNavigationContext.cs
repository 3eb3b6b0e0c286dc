/*
 * Keeps the order of visited Android Auto screens in a static list that every caller shares
 * through one lazily created instance.
 */
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Interfaces;

namespace LorviVio.Platforms.Android.AndroidAuto.Services
{
    internal class AndroidAutoNavigationContext : IAndroidAutoNavigationContext
    {
        /// <summary>
        /// Static and null until SetRootOfNavigationStack runs. That call must come before any
        /// push, pop or lookup.
        /// </summary>
        private static List<AndroidAutoScreenEnums> _screenNavigationStack = null!;
        private static IAndroidAutoNavigationContext? _aaNavigationContext;

        /// <summary>
        /// Created on first access and reused after that. The stack itself is static, so every
        /// instance would see the same list.
        /// </summary>
        public static IAndroidAutoNavigationContext GetNavigationContext => _aaNavigationContext ??= new AndroidAutoNavigationContext();

        public List<AndroidAutoScreenEnums> PushToScreenNavigationStack(AndroidAutoScreenEnums screen)
        {
            _screenNavigationStack.Add(screen);
            return _screenNavigationStack;
        }

        /// <summary>
        /// Removes the last entry. On an empty list, RemoveAt(-1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public List<AndroidAutoScreenEnums> PopScreenNavigationStack()
        {
            _screenNavigationStack.RemoveAt(_screenNavigationStack.Count - 1);
            return _screenNavigationStack;
        }

        public bool ScreenInNavigationStack(AndroidAutoScreenEnums screen)
        {
            return _screenNavigationStack.Contains(screen);
        }

        public List<AndroidAutoScreenEnums> GetNavigationStack()
        {
            return _screenNavigationStack;
        }

        /// <summary>
        /// Replaces the whole stack with a new list that holds only the root screen. Lists returned
        /// by earlier calls keep their old contents.
        /// </summary>
        public List<AndroidAutoScreenEnums> SetRootOfNavigationStack(AndroidAutoScreenEnums rootPage)
        {
            _screenNavigationStack = new List<AndroidAutoScreenEnums> { rootPage };
            return _screenNavigationStack;
        }
    }
}
