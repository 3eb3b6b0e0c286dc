// Plain stand-ins for Xamarin.AndroidX.Car.App.App's Action, ActionStrip, CarIcon, IOnClickListener and
// ParkedOnlyOnClickListener (no Android): the car display's buttons as data, with the listener a tap on
// them calls.
using System.Collections.Generic;
using Android.Runtime;
using AndroidX.Core.Graphics.Drawable;

namespace AndroidX.Car.App.Model
{
    [Register ("androidx/car/app/model/OnClickListener", DoNotGenerateAcw = true)]
    public interface IOnClickListener : IJavaObject
    {
        void OnClick ();
    }

    [Register ("androidx/car/app/model/ParkedOnlyOnClickListener", DoNotGenerateAcw = true)]
    public sealed class ParkedOnlyOnClickListener : Java.Lang.Object, IOnClickListener
    {
        readonly IOnClickListener listener;

        ParkedOnlyOnClickListener (IOnClickListener listener) => this.listener = listener;

        public static ParkedOnlyOnClickListener Create (IOnClickListener listener) => new (listener);

        // The car of the plain host stands parked, so the tap goes through.
        public void OnClick () => listener.OnClick ();
    }

    [Register ("androidx/car/app/model/CarIcon", DoNotGenerateAcw = true)]
    public sealed class CarIcon : Java.Lang.Object
    {
        CarIcon (IconCompat? icon) => Icon = icon;

        public IconCompat? Icon { get; }

        [Register ("androidx/car/app/model/CarIcon$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly IconCompat icon;

            public Builder (IconCompat icon) => this.icon = icon;

            public CarIcon Build () => new (icon);
        }
    }

    [Register ("androidx/car/app/model/Action", DoNotGenerateAcw = true)]
    public sealed class Action : Java.Lang.Object
    {
        Action (string? kind) => Kind = kind;

        /// <summary>"APP_ICON" or "BACK" for the standard actions, null for one the app builds.</summary>
        public string? Kind { get; }
        public string? Title { get; private set; }
        public CarIcon? Icon { get; private set; }
        public IOnClickListener? OnClickListener { get; private set; }

        public static Action AppIcon { get; } = new ("APP_ICON");

        public static Action Back { get; } = new ("BACK");

        [Register ("androidx/car/app/model/Action$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly Action action = new (null);

            public Builder SetTitle (string title) { action.Title = title; return this; }
            public Builder SetIcon (CarIcon icon) { action.Icon = icon; return this; }
            public Builder SetOnClickListener (IOnClickListener listener) { action.OnClickListener = listener; return this; }
            /// <summary>
            /// Build returns the builder's own Action, so setter calls made after Build still
            /// change it; Car App Library actions are immutable once built.
            /// </summary>
            public Action Build () => action;
        }
    }

    [Register ("androidx/car/app/model/ActionStrip", DoNotGenerateAcw = true)]
    public sealed class ActionStrip : Java.Lang.Object
    {
        public IList<Action> Actions { get; } = new List<Action> ();

        [Register ("androidx/car/app/model/ActionStrip$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly ActionStrip strip = new ();

            public Builder AddAction (Action action) { strip.Actions.Add (action); return this; }
            /// <summary>
            /// Build returns the same strip, and Actions stays a mutable list that anyone can add
            /// to, unlike the library's immutable strip.
            /// </summary>
            public ActionStrip Build () => strip;
        }
    }
}
