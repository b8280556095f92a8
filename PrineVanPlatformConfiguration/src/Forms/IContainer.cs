/*
 * Describes one node of a form tree: a named container of a given ContainerType whose visibility,
 * editability and texts are expressions evaluated later against a context. Read and update
 * permissions sit beside those expressions, and Containers holds the child nodes, so the tree can
 * nest to any depth.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Attributes;

namespace PrineVan.Platform.Configuration.Forms
{
    public interface IContainer
    {
        string Name { get; }
        ContainerType ContainerType { get; }
        IEnumerable<IPermission> ReadPermissions { get; }
        IConfigurationExpression<bool> Visible { get; }
        IEnumerable<IPermission> UpdatePermissions { get; }
        IConfigurationExpression<bool> Editable { get; }
        [Internationalizable]
        IConfigurationExpression<string> Title { get; }
        [Internationalizable]
        IConfigurationExpression<string> Description { get; }
        [Internationalizable]
        IConfigurationExpression<string> HelpText { get; }
        IEnumerable<IContainer> Containers { get; }

        /// <summary>
        /// Returns the settings of the requested settings interface type, such as
        /// IFormFieldSettings for a field.
        /// </summary>
        TSettings GetSettings<TSettings>() where TSettings : IContainerSettings;
    }
}
