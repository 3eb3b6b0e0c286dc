// Plain stand-ins for Xamarin.AndroidX.Car.App.App's ITemplate, ListTemplate, GridTemplate and
// MessageTemplate (no Android): what a car screen shows, as data: header action, title, action strip, and
// the single list, or the message with its icon and actions.
using System.Collections.Generic;
using Android.Runtime;

namespace AndroidX.Car.App.Model
{
    [Register ("androidx/car/app/model/Template", DoNotGenerateAcw = true)]
    public interface ITemplate : IJavaObject
    {
    }

    [Register ("androidx/car/app/model/ListTemplate", DoNotGenerateAcw = true)]
    public sealed class ListTemplate : Java.Lang.Object, ITemplate
    {
        public Action? HeaderAction { get; private set; }
        public string? Title { get; private set; }
        public ItemList? SingleList { get; private set; }
        public ActionStrip? ActionStrip { get; private set; }

        [Register ("androidx/car/app/model/ListTemplate$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly ListTemplate template = new ();

            public Builder SetHeaderAction (Action action) { template.HeaderAction = action; return this; }
            public Builder SetTitle (string title) { template.Title = title; return this; }
            public Builder SetSingleList (ItemList list) { template.SingleList = list; return this; }
            public Builder SetActionStrip (ActionStrip strip) { template.ActionStrip = strip; return this; }
            /// <summary>
            /// Build returns the builder's own template without any checks, so later setter calls
            /// change a template already built; Car App Library templates are immutable once built.
            /// </summary>
            public ListTemplate Build () => template;
        }
    }

    [Register ("androidx/car/app/model/GridTemplate", DoNotGenerateAcw = true)]
    public sealed class GridTemplate : Java.Lang.Object, ITemplate
    {
        public Action? HeaderAction { get; private set; }
        public string? Title { get; private set; }
        public ItemList? SingleList { get; private set; }
        public ActionStrip? ActionStrip { get; private set; }

        [Register ("androidx/car/app/model/GridTemplate$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly GridTemplate template = new ();

            public Builder SetHeaderAction (Action action) { template.HeaderAction = action; return this; }
            public Builder SetTitle (string title) { template.Title = title; return this; }
            public Builder SetSingleList (ItemList list) { template.SingleList = list; return this; }
            public Builder SetActionStrip (ActionStrip strip) { template.ActionStrip = strip; return this; }
            public GridTemplate Build () => template;
        }
    }

    [Register ("androidx/car/app/model/MessageTemplate", DoNotGenerateAcw = true)]
    public sealed class MessageTemplate : Java.Lang.Object, ITemplate
    {
        MessageTemplate (string message) => Message = message;

        public string Message { get; }
        public Action? HeaderAction { get; private set; }
        public string? Title { get; private set; }
        public CarIcon? Icon { get; private set; }
        public IList<Action> Actions { get; } = new List<Action> ();

        [Register ("androidx/car/app/model/MessageTemplate$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly MessageTemplate template;

            public Builder (string message) => template = new MessageTemplate (message);

            public Builder SetHeaderAction (Action action) { template.HeaderAction = action; return this; }
            public Builder SetTitle (string title) { template.Title = title; return this; }
            public Builder SetIcon (CarIcon icon) { template.Icon = icon; return this; }
            public Builder AddAction (Action action) { template.Actions.Add (action); return this; }
            /// <summary>
            /// Actions likewise stays a mutable list on the built template, and AddAction accepts
            /// any action without checks.
            /// </summary>
            public MessageTemplate Build () => template;
        }
    }
}
