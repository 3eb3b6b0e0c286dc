// Plain stand-ins for Xamarin.AndroidX.Car.App.App's Screen and ScreenManager (no Android): the car
// screens of a session, a stack whose top the car display shows through its OnGetTemplate; an invalidation
// (the screen asks to be drawn again) is recorded.
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using AndroidX.Car.App.Model;
using Java.Interop;

namespace AndroidX.Car.App
{
    [Register ("androidx/car/app/Screen", DoNotGenerateAcw = true)]
    public abstract class Screen : Java.Lang.Object
    {
        protected Screen (CarContext carContext)
        {
            CarContext = carContext;
        }

        public CarContext CarContext { get; }

        public ScreenManager ScreenManager => CarContext.ScreenManager;

        public abstract ITemplate OnGetTemplate ();

        public void Invalidate ()
        {
            JavaCalls.Record ("androidx/car/app/Screen", "invalidate.()V", this);
        }
    }

    [Register ("androidx/car/app/ScreenManager", DoNotGenerateAcw = true)]
    public class ScreenManager : Java.Lang.Object
    {
        readonly List<Screen> stack = new ();

        public Screen? Top
        {
            get { lock (stack) return stack.LastOrDefault (); }
        }

        public int StackSize
        {
            get { lock (stack) return stack.Count; }
        }

        public void Push (Screen screen)
        {
            lock (stack) stack.Add (screen);
        }

        public void Pop ()
        {
            lock (stack)
                if (stack.Count > 1)
                    stack.RemoveAt (stack.Count - 1);
        }

        public void PopToRoot ()
        {
            lock (stack)
                if (stack.Count > 1)
                    stack.RemoveRange (1, stack.Count - 1);
        }
    }
}
