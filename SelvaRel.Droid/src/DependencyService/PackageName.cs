/*
 * Gives shared code the Android package name of the running app through the dependency service.
 */
using Android.App;
using SelvaRel.Droid.DependencyService;
using SelvaRel.DependencyService;
using Xamarin.Forms;
using Application = Android.App.Application;

[assembly: Dependency(typeof(PackageName))]

namespace SelvaRel.Droid.DependencyService
{
    public class PackageName : IPackageName
    {   
        string IPackageName.PackageName => Application.Context.PackageName;
    }
}
