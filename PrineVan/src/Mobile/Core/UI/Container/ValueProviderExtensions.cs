namespace PrineVan.Mobile.Core.UI.Container
{
    public static class ValueProviderExtensions
    {
        /// <summary>
        /// Hidden or read-only providers always count as valid. Otherwise only a non-null value
        /// passes, so an empty string counts as valid.
        /// </summary>
        public static bool IsValid(this IValueProvider provider)
        {
            if (!provider.Visible || !provider.Editable)
            {
                return true;
            }

            // A hidden or read-only ancestor anywhere up the chain also exempts the provider.
            if (provider.Parent != null && !provider.Parent.IsVisibleAndEditable())
            {
                return true;
            }

            return provider.GetValue<object>() != null;
        }

        private static bool IsVisibleAndEditable(this IContainerControl control)
        {
            if (!control.Visible || !control.Editable)
            {
                return false;
            }

            bool containerVisibleAndEditable = true;
            if (control.Parent != null)
            {
                // If the parent control is not visible, then containerVisibleAndEditable should be false,
                // otherwise it should look at the next parent container control
                containerVisibleAndEditable = control.Parent.IsVisibleAndEditable();
            }
            return containerVisibleAndEditable;
        }
    }
}
