using System.Threading.Tasks;

namespace SelvaRel.DependencyService
{
    /// <summary>
    /// Platform contract, implemented separately on each platform, for subscribing the device to
    /// notifications.
    /// </summary>
    public interface INotifications
    {
        /// <summary>
        /// Enregistrement de la notification
        /// </summary>
        /// <returns>The register.</returns>
        Task Register();

        /// <summary>
        /// Désecrisption de la notification
        /// </summary>
        /// <returns>The unregister.</returns>
        Task Unregister();
    }
}
