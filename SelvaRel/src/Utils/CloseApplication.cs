/*
 * Implements the close-application service by aborting the calling thread.
 */
namespace SelvaRel.Utils
{
    public class CloseApplication : DependencyService.ICloseApplication
    {
        public void closeApplication()
        {
            System.Threading.Thread.CurrentThread.Abort();
        }
    }
}
