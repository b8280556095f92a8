/*
 * Holds the global redirect provider used by screen-redirect segments. When none is set, it falls
 * back to a lazily created shared no-op provider, so Current never returns null and redirects
 * silently do nothing.
 */
namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
    public class ApplicationFormRedirectProvider
    {
        private static IRedirectProvider redirectProvider;
        public static IRedirectProvider Current 
        { 
            get
            {
                // Setting Current to null restores the no-op fallback.
                return redirectProvider ?? EmptyFormRedirectProvider.Instance;
            }
            set
            {
                redirectProvider = value;
            }
        }
    }

    public class EmptyFormRedirectProvider : IRedirectProvider
    {
        private static EmptyFormRedirectProvider provider;
        public static EmptyFormRedirectProvider Instance 
        { 
            get
            {
                if (provider == null)
                {
                    provider = new EmptyFormRedirectProvider();
                }
                return provider;
            }
        }

		public void RedirectToScreen(string screenIdentifier)
		{
		}

		public void ReloadToTab(Storage.Orm.Entity.RecordEntity record, string tabName)
		{
		}
    }
}
