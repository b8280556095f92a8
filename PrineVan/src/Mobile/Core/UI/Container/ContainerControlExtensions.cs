namespace PrineVan.Mobile.Core.UI.Container
{
    public static class ContainerControlExtensions
    {
        /// <summary>
        /// Searches up the container tree for a specific container
        /// </summary>
        /// <typeparam name="TType">The type of container to search for</typeparam>
        /// <param name="container">A container to start searching</param>
        /// <returns>A container of the matching TType; otherwise, returns null</returns>
        public static TType FindClosestContainerOfType<TType>(this IContainerControl container)
        {
            // The search starts with the given container itself, so it returns the container when
            // it already matches.
            IContainerControl currentParent = container;
            while (currentParent != null)
            {
                if (currentParent is TType)
                {
                    return (TType)currentParent;
                }
                currentParent = currentParent.Parent;
            }
            return default(TType); // returns null
        }
    }

}
