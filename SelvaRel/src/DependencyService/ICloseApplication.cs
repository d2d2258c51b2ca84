/*
 * Contract whose implementer closes the running application through closeApplication.
 */
namespace SelvaRel.DependencyService
{
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
