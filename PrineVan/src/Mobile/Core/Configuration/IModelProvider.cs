/*
 * Source of the configuration models, returned as an enumerable.
 */
namespace PrineVan.Mobile.Core.Configuration
{
    using System.Collections.Generic;

    using PrineVan.Platform.Configuration.Models;

    public interface IModelProvider
    {
        IEnumerable<IModel> GetModels();
    }
}
