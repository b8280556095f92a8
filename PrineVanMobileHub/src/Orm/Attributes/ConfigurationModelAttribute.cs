/*
 * Tags a class with a related model's name; a null or empty name throws ArgumentException, and a
 * class carries one, inherited by subclasses.
 */
using System;

namespace PrineVan.Mobile.Hub.Orm.Attributes
{
  [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
  public sealed class ConfigurationModelAttribute : Attribute
  {
    public string Name
    {
      get;
      private set;
    }

    public ConfigurationModelAttribute(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentException("The name of the related model is required", "name");
      }
      this.Name = name;
    }
  }
}
