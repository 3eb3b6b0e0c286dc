// Plain stand-ins for Xamarin.AndroidX.Car.App.App's ItemList, IItem, Row and GridItem (no Android): the
// rows and tiles of a car list or grid as data, with the listener a tap on them calls.
using System.Collections.Generic;
using Android.Runtime;

namespace AndroidX.Car.App.Model
{
    [Register ("androidx/car/app/model/Item", DoNotGenerateAcw = true)]
    public interface IItem : IJavaObject
    {
    }

    [Register ("androidx/car/app/model/ItemList", DoNotGenerateAcw = true)]
    public sealed class ItemList : Java.Lang.Object
    {
        public IList<IItem> Items { get; } = new List<IItem> ();
        public string? NoItemsMessage { get; private set; }

        [Register ("androidx/car/app/model/ItemList$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly ItemList list = new ();

            public Builder AddItem (IItem item) { list.Items.Add (item); return this; }
            public Builder SetNoItemsMessage (string message) { list.NoItemsMessage = message; return this; }
            /// <summary>
            /// Build returns the builder's own list, and Items stays a mutable list, so later
            /// AddItem calls or direct adds change an ItemList already handed out; the library's
            /// built models are immutable.
            /// </summary>
            public ItemList Build () => list;
        }
    }

    [Register ("androidx/car/app/model/Row", DoNotGenerateAcw = true)]
    public sealed class Row : Java.Lang.Object, IItem
    {
        public const int ImageTypeLarge = 2;
        public const int ImageTypeIcon = 4;

        public string? Title { get; private set; }
        public IList<string> Texts { get; } = new List<string> ();
        public bool Browsable { get; private set; }
        public CarIcon? Image { get; private set; }
        public int ImageType { get; private set; }
        public IOnClickListener? OnClickListener { get; private set; }

        [Register ("androidx/car/app/model/Row$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly Row row = new ();

            public Builder SetTitle (string title) { row.Title = title; return this; }
            public Builder AddText (string text) { row.Texts.Add (text); return this; }
            public Builder SetBrowsable (bool browsable) { row.Browsable = browsable; return this; }
            public Builder SetImage (CarIcon image, int imageType) { row.Image = image; row.ImageType = imageType; return this; }
            public Builder SetOnClickListener (IOnClickListener listener) { row.OnClickListener = listener; return this; }
            /// <summary>
            /// The Row and GridItem builders hand out their one instance in the same way.
            /// </summary>
            public Row Build () => row;
        }
    }

    [Register ("androidx/car/app/model/GridItem", DoNotGenerateAcw = true)]
    public sealed class GridItem : Java.Lang.Object, IItem
    {
        public const int ImageTypeLarge = 2;

        public string? Title { get; private set; }
        public string? Text { get; private set; }
        public CarIcon? Image { get; private set; }
        public int ImageType { get; private set; }
        public IOnClickListener? OnClickListener { get; private set; }

        [Register ("androidx/car/app/model/GridItem$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly GridItem item = new ();

            public Builder SetTitle (string title) { item.Title = title; return this; }
            public Builder SetText (string text) { item.Text = text; return this; }
            public Builder SetImage (CarIcon image, int imageType) { item.Image = image; item.ImageType = imageType; return this; }
            public Builder SetOnClickListener (IOnClickListener? listener) { item.OnClickListener = listener; return this; }
            public GridItem Build () => item;
        }
    }
}
