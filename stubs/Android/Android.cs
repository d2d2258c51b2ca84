// Stand-in for Mono.Android (Android's own API): only the members that the app's Android head calls.
// Contexts carry the package name of the application context; notifications are printed and kept;
// the main thread is a queue (Looper) that the host drains.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Content;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
    }

    public class Application : Context
    {
        readonly string packageName;
        public Application(string packageName) => this.packageName = packageName;
        public static Context Context { get; set; }
        public override string PackageName => packageName;
    }

    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>What Android calls when it creates the activity.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        /// <summary>
        /// Real Android also finishes the activities below this one in its task and tears them
        /// down; here only IsFinishing is set and a line printed, which is what the host loop waits
        /// for.
        /// </summary>
        public void FinishAffinity()
        {
            IsFinishing = true;
            Console.WriteLine("Activity finished: " + GetType().Name);
        }
    }

    public class Service : Context
    {
    }

    public enum NotificationImportance { Default = 3, High = 4 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class Notification
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public int SmallIcon { get; private set; }
        public bool AutoCancel { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public string ChannelId { get; private set; }

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        /// <summary>Every notification shown, in order.</summary>
        public static List<Notification> Posted { get; } = new List<Notification>();

        public static NotificationManager FromContext(Context context) => Instance;

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // TryAdd keeps the first channel given for an id, so a later call with a new name or
            // description changes nothing, whereas Android updates those two fields of an existing
            // channel.
            lock (channels)
                channels.TryAdd(channel.Id, channel);
        }

        /// <summary>
        /// Android replaces a shown notification that is posted again with the same id; this stub
        /// appends every one to Posted and only prints the id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            // From Android O a notification whose channel was never created is not shown.
            lock (channels)
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O
                    && (notification.ChannelId == null || !channels.ContainsKey(notification.ChannelId)))
                {
                    Console.WriteLine("Notification dropped, no channel: " + notification.Title);
                    return;
                }
            lock (Posted)
                Posted.Add(notification);
            Console.WriteLine($"Notification {id}: {notification.Title} - {notification.Text}");
        }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent
    {
        public Intent Intent { get; private set; }
        public PendingIntentFlags Flags { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent { Intent = intent, Flags = flags };
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        public virtual string PackageName => Android.App.Application.Context.PackageName;
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public object GetSystemService(string name)
            => name == NotificationService ? Android.App.NotificationManager.Instance : null;
    }

    public class ContentResolver
    {
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class Intent
    {
        public Intent(Context context, Type type) => Component = type;
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes { N = 24, O = 26 }

    public static class Build
    {
        /// <summary>"unknown" as on Android 8 and later, unless a run sets it.</summary>
        public static string Serial { get; set; } = "unknown";

        public static class VERSION
        {
            /// <summary>
            /// Settable so a run can choose the version; on a device the system fixes it.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.O;
        }
    }

    /// <summary>The main thread: a queue of work that the host drains on the thread that prepared it.</summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public static Looper MainLooper { get; private set; }
        public Thread Thread { get; } = Thread.CurrentThread;

        public static void PrepareMainLooper()
        {
            MainLooper = new Looper();
            SetSynchronizationContext(MainLooper);
        }

        public void Post(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

        /// <summary>Runs queued work until done answers true; false when the timeout comes first.</summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed > timeout)
                    return false;
                if (queue.TryTake(out var action, 20))
                    action();
            }
            return true;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// A new random value in each process, unlike a device, where this id stays the same
            /// across runs until a reset.
            /// </summary>
            static readonly string androidId = Guid.NewGuid().ToString("N").Substring(0, 16);

            public static string GetString(ContentResolver resolver, string name)
            {
                if (resolver == null)
                    throw new ArgumentNullException(nameof(resolver));
                return name == AndroidId ? androidId : null;
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string message)
        {
            Console.WriteLine($"D/{tag}: {message}");
            return 0;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>On a phone this renumbers library resource ids; here the ids are final.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
