using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration.Models;
using PrineVan.Platform.Configuration.Models;

using AndroidApp = PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication;

namespace PrineVan.Mobile.Droid.Application.Configuration.Models
{
    /// <summary>
    /// Provides access to a database of all downloaded business models.
    /// </summary>
    public class AndroidModelProvider : ModelProvider
    {
        /// <summary>
        /// Gets the business models defined by the server.
        /// </summary>
        /// <returns>List of IModel</returns>
        public override IEnumerable<IModel> GetModels()
        {
            // Returns null, not an empty list, while no configuration has been loaded.
            var app = AndroidApp.Current;

            if (app?.Configuration != null)
            {
                return app.Configuration.Models;
            }

            return null;
        }
    }
}
