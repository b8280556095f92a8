/*
 * Controls the entities of one relationship: binding, validation, saving, fetching again and
 * reacting to changed value keys, along with relationship data and building child containers.
 */
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public interface IMultiRelationshipController : IMultiRelationshipData, IBuildMyChildContainers
    {
        bool Visible { get; }

        IConfigurationContext ConfigurationContext { get; set; }

        void DataBind();

        bool Validate(bool isSilent);

        /// <summary>
        /// Unlike IEntityController.Save, explicitSave has no default here, so every call must pass
        /// it.
        /// </summary>
        bool Save(bool explicitSave);

        void RefetchEntities();

        void ConsumeValueChange(string key);
    }
}
