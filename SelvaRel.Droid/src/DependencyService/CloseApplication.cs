/*
 * Lets shared Xamarin.Forms code close the Android app; the assembly attribute registers it with
 * the dependency service.
 */
using Android.App;
using SelvaRel;
using SelvaRel.Droid.DependencyService;
using SelvaRel.DependencyService;
using Xamarin.Forms;

[assembly: Dependency(typeof(CloseApplication))]

namespace SelvaRel.Droid.DependencyService
{
    public class CloseApplication : ICloseApplication
    {
        #region ICloseApplication implementation

        public void closeApplication()
        {
            var activity = (Activity)Forms.Context;
            // Finishes the current activity together with those beneath it in its task.
            activity.FinishAffinity();
        }

        #endregion
    }
}
