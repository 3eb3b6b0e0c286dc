// Plain stand-in for Mono.Android's Android.App.Notification and its Builder and Action (no Android): the
// notification the app builds, kept as the fields the phone reads (channel, title, text, actions) for NotificationManager to post.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Notification", DoNotGenerateAcw = true)]
    public sealed class Notification : Java.Lang.Object
    {
        public string? ChannelId { get; private set; }
        public string? Title { get; private set; }
        public string? Text { get; private set; }
        public IList<Action> Actions { get; } = new List<Action> ();

        public override string ToString () => $"Notification {{ channel={ChannelId} title={Title} text={Text} }}";

        [Register ("android/app/Notification$Action", DoNotGenerateAcw = true)]
        public sealed class Action : Java.Lang.Object
        {
            public Action (int icon, string? title, PendingIntent? intent)
            {
                Icon = icon;
                Title = title;
                ActionIntent = intent;
            }

            public int Icon { get; }
            public string? Title { get; }
            public PendingIntent? ActionIntent { get; }
        }

        [Register ("android/app/Notification$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly Notification notification = new ();

            public Builder (Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle (string? title) { notification.Title = title; return this; }
            public Builder SetChannelId (string channelId) { notification.ChannelId = channelId; return this; }
            public Builder SetContentText (string? text) { notification.Text = text; return this; }
            /// <summary>
            /// SetSmallIcon, SetContentIntent and SetOngoing ignore their argument and only return
            /// the builder, unlike Android, where they set the icon, tap intent and ongoing flag.
            /// </summary>
            public Builder SetSmallIcon (int icon) => this;
            public Builder SetContentIntent (PendingIntent? intent) => this;
            public Builder SetOngoing (bool ongoing) => this;
            public Builder AddAction (Action? action) { if (action != null) notification.Actions.Add (action); return this; }
            public Notification Build () => notification;
        }
    }
}
