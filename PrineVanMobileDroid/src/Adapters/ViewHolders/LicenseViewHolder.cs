/*
 * Displays one software license as a row showing the software name and the license text.
 */
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Licenses;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public class LicenseViewHolder : BaseRecyclerViewViewHolder<ILicense>
    {
        TextView SoftwareNameTextView;
        TextView LicenseTextTextView;

        /// <summary>
        /// An optional default item lets the row hold a license before the first rebind.
        /// </summary>
        public LicenseViewHolder(View itemView, ILicense defaultItem = null) : base(itemView, defaultItem)
        {
            SoftwareNameTextView = itemView.FindViewById<TextView>(Resource.Id.view_license_section_row_software_name);
            LicenseTextTextView = itemView.FindViewById<TextView>(Resource.Id.view_license_section_row_license_text);
        }

        /// <summary>
        /// Reads Item without a null check, so a bound license must be non-null.
        /// </summary>
        protected override void OnUpdateViewHolder()
        {
            SoftwareNameTextView.Text = Item.SoftwareName;
            LicenseTextTextView.Text = Item.LicenseText;
        }
    }
}
