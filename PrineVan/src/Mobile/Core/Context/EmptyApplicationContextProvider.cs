/*
 * Supplies a context provider that holds nothing: Load always returns null and Persist discards
 * its argument. The private constructor leaves Instance as the only way to get one; it builds the
 * object on first access and returns that same object afterwards.
 */
namespace PrineVan.Mobile.Core.Context
{
    public class EmptyApplicationContextProvider : IApplicationContextProvider
    {
        private static IApplicationContextProvider instance;
        private EmptyApplicationContextProvider()
        {
        }

        public IApplicationContext Load()
        {
            return null;
        }

        public void Persist(IApplicationContext context)
        {
        }

        public static IApplicationContextProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EmptyApplicationContextProvider();
                }
                return instance;
            }
        }
    }
}
