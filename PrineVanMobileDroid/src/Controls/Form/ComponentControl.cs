using Android.OS;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form
{
	/// <summary>
	/// A custom container class for displaying form components.
	/// </summary>
	public class ComponentControl : BaseContainerControl
    {
        #region Constructor

        /// <summary>
        /// Constructs a new <see cref="ComponentControl"/>.
        /// </summary>
        /// <param name="context">The <see cref="Android.Content.Context"/> to display the instance.</param>
        /// <param name="config">The configuration information containing display settings.</param>
        public ComponentControl(Android.Content.Context context, IContainer config) : base(context, config) 
		{
		}

		#endregion // Constructor
	}
}
