/*
 * Contract exposing a read-only PackageName string from an implementing class.
 */
namespace SelvaRel.DependencyService
{
    public interface IPackageName
    {
        string PackageName { get; }
    }
}
