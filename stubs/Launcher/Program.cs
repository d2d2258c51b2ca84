// Stand-in for Android's own part in starting the app: the application context with the
// manifest's package, MainActivity created and its OnCreate called, Firebase's first token handed
// to the app, and the main thread run until the activity finishes.
using System;
using System.IO;
using System.Xml.Linq;
using Android.OS;
using SelvaRel.Droid;

namespace SelvaRel.Launcher
{
    public static class AndroidHost
    {
        public static void Main()
        {
            var activity = Start();
            new MyFirebaseIIDService().OnTokenRefresh();
            Looper.MainLooper.RunUntil(() => activity.IsFinishing, TimeSpan.MaxValue);
        }

        public static MainActivity Start()
        {
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
            Android.App.Application.Context = new Android.App.Application((string)manifest.Root.Attribute("package"));
            var activity = new MainActivity();
            activity.PerformCreate(null);
            return activity;
        }
    }
}
