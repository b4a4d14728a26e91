/*
 * Typed wrappers around GameServiceContainer that key every service by typeof(T). The start, stop
 * and restart helpers look the service up, call it through IStartableService or
 * IRestartableService, and return false when nothing is registered or the service does not
 * implement that interface.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public static class GameServiceContainerExtensions
    {
        public static void AddService<T>(this GameServiceContainer gsc, object service) where T : class
        {
            // The service is stored under typeof(T) whatever its own type is; nothing checks that
            // it really is a T.
            gsc.AddService(typeof(T), service);
        }

        public static bool ContainsService<T>(this GameServiceContainer gsc) where T : class
        {
            // True only if a registered service exists and can be cast to T.
            return (gsc.GetService(typeof(T)) as T != null);
        }

        public static T GetService<T>(this GameServiceContainer gsc) where T : class
        {
            return gsc.GetService(typeof(T)) as T;
        }

        public static void RemoveService<T>(this GameServiceContainer gsc) where T : class
        {
            gsc.RemoveService(typeof(T));
        }

        public static bool StartService<T>(this GameServiceContainer gsc) where T : class
        {
            IStartableService service = gsc.GetService(typeof(T)) as IStartableService;
            // The && stops at a missing service, so Start is only called on one that was found,
            // and its own result is passed back.
            return (service != null && service.Start());
        }

        public static bool StopService<T>(this GameServiceContainer gsc) where T : class
        {
            IStartableService service = gsc.GetService(typeof(T)) as IStartableService;
            return (service != null && service.Stop());
        }

        public static bool RestartService<T>(this GameServiceContainer gsc) where T : class
        {
            IRestartableService service = gsc.GetService(typeof(T)) as IRestartableService;
            return (service != null && service.Restart());
        }
    }
}
