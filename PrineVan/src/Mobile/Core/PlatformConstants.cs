/*
 * Holds one process-wide constants instance. Only the first non-null registration takes effect,
 * and later ones are ignored.
 */
namespace PrineVan.Mobile.Core
{
    public abstract class PlatformConstants
    {
        public static PlatformConstants Instance { get; private set; }

        public static void Register(PlatformConstants instance)
        {
            if (Instance == null)
            {
                Instance = instance;
            }
        }

        public abstract int BackgroundNetworkTimeout { get; }
    }
}
