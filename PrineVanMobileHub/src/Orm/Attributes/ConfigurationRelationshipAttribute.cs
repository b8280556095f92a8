/*
 * Tags a property with the name of a related model relationship; a null or empty name throws
 * ArgumentException, and a property carries only one.
 */
using System;

namespace PrineVan.Mobile.Hub.Orm.Attributes
{
  [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
  public sealed class ConfigurationRelationshipAttribute : Attribute
  {
    public string Name
    {
      get;
      private set;
    }

    public ConfigurationRelationshipAttribute(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentException("The name of the related model relationship is required", "name");
      }
      this.Name = name;
    }
  }
}
