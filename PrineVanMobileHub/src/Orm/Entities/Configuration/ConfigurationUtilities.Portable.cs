using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub.Orm.Entities.Configuration
{
  public static class ConfigurationUtilities
  {
    /// <summary>
    /// Gets the most recently applied configuration, optionally restricted to a language.
    /// </summary>
    public static ConfigurationEntity GetCurrentConfiguration(string languageCode = null)
    {
      // A null or empty languageCode builds no language filter.
      EntityPredicateExpression<ConfigurationEntity> predicate = null;

      if (!string.IsNullOrEmpty(languageCode))
      {
        predicate = new EntityPredicateExpression<ConfigurationEntity>(p => p.LanguageCode == languageCode);
      }

      ICollection<ConfigurationEntity> configurations = Repository.GetCollection<ConfigurationEntity>(predicate, new IEntitySortClause[] { new EntitySortClause("ApplicableOn", false) });
      // Only the first element after sorting on ApplicableOn is returned. A null or empty result
      // yields null.
      if (configurations != null && configurations.Any())
      {
        // Return the most recently applied configuration model found in storage
        return configurations.ElementAt(0);
      }

      // Return null immediately and let the caller trigger a download as necessary if no configuration exists at all
      return null;
    }

    /// <summary>
    /// The answer is the server's true or false. It is null when the status is not 200 or the body
    /// does not parse as a bool.
    /// </summary>
    public static bool? HasConfigurationUpdated(DateTime? since)
    {
      // With no stored FAQ rows this returns true without contacting the server.
      if(Repository.GetCount<FaqEntity>() == 0)
        return true;
      ConfigurationUpdatedRequest configurationModel = new ConfigurationUpdatedRequest()
      {
        ModifiedSince = since
      };
      bool parsedResult;
      string result;
      HttpStatusCode? statusCode = Hub.PostApiData("configurationupdated", configurationModel, out result, false);
      // Only 200 is accepted, and other success codes yield null.
      if (statusCode.HasValue && statusCode.Value == HttpStatusCode.OK && (bool.TryParse(result, out parsedResult)))
        return parsedResult;
      return null;
    }
  }
}
