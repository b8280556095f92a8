/*
 * Tags a property with the name of a related model field; a null or empty name throws
 * ArgumentException, and a property takes only one.
 */
using System;

namespace PrineVan.Mobile.Hub.Orm.Attributes
{
  [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
  public sealed class ConfigurationFieldAttribute : Attribute
  {
    public string Name
    {
      get;
      private set;
    }

    public ConfigurationFieldAttribute(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentException("The name of the related model field is required", "name");
      }
      this.Name = name;
    }
  }
}
