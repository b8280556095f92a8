using System.Collections.Generic;
using System.Linq;
using Android.Views;
using PrineVan.Mobile.Core.Licenses;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
    /// <summary>
    /// An adapter that displays the licenses compiled for the application.
    /// </summary>
    public class LicensesAdapter : BaseRecyclerViewAdapter<ILicense>
    {
        /// <summary>
        /// Gets the view resource id.
        /// </summary>
        /// <value>The layout resource ID.</value>
        protected override int ViewHolderLayoutResourceId
        {
            get
            {
                return Resource.Layout.LicenseView;
            }
        }

        /// <summary>
        /// Gets the adapter's name used for logging.
        /// </summary>
        /// <value>The name of the adapter.</value>
        protected override string AdapterLogName
        {
            get
            {
                return "Licenses";
            }
        }

        /// <summary>
        /// Creates a new Recycler view holder to display a license.
        /// </summary>
        /// <returns>The view holder to use for a given list item.</returns>
        /// <param name="view">The inflated view instance that will be passed into the view holder.</param>
        protected override BaseRecyclerViewViewHolder<ILicense> CreateViewHolder(View view)
        {
            return new LicenseViewHolder(view);
        }
    
        /// <summary>
        /// Gets the data source for the adapter
        /// </summary>
        /// <returns>A list of licenses pulled from the configuration files.</returns>
        protected override IEnumerable<ILicense> GetDataSource()
        {
            // The result is materialised once per bind, so the provider is enumerated a single
            // time.
            return LicensesProvider.GetLicenses(this.VelocityApplication).ToList();
        }
    }
}
