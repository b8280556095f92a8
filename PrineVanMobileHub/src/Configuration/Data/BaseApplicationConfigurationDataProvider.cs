/*
 * Downloads one model's CSV from the hub API, page by page when a page size is set, and merges
 * each row into the local repository. UpdateConfigurationData checks whether the table already
 * holds rows and then runs the sync loop. For each row, the loop asks the subclass to parse a key,
 * find or create the entity, and copy fields while reporting whether anything changed. Changed
 * entities are saved, counted and passed to OnEntityModified. Failed key parses and failed saves
 * share one error counter, and too many errors end the sync without success.
 */
using System;
using System.IO;
using System.Net;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.DataAccess;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    /// <summary>
    /// Handles download and update of data from the API
    /// </summary>
    /// <typeparam name="TEntity">Entity type which can be created from the remote data</typeparam>
    /// <typeparam name="TKey">Primary key used to unambiguously identify entities of type TEntity</typeparam>
    public abstract class BaseApplicationConfigurationDataProvider<TEntity, TKey> : IApplicationConfigurationDataProvider
        where TEntity : class, IEntity, new()
    {
        /// <summary>
        /// API data request entity model name
        /// e.g. Location, Person, Unit, Agency etc.
        /// </summary>
        protected abstract string EntityModelName { get; }

        /// <summary>
        /// The API wrapper
        /// </summary>
        protected IHubApiWrapper Api { get; private set; }

        /// <summary>
        /// The endpoint and page size can be overridden. A null or non-positive page size means the
        /// whole model arrives in a single response.
        /// </summary>
        protected virtual string RemoteDataTargetEndpoint { get { return "modeldata"; } }

        protected virtual int? PageSize { get { return null; } }

        /// <summary>
        /// This is the number of errors tolerated. The check runs before each row, so with 5 the
        /// loop breaks on the row after the sixth error; if no row follows, it does not break.
        /// </summary>
        protected virtual int AllowableEntityErrorCount { get { return 5; } }

        protected virtual string UsageLogName { get { return EntityModelName; } }

        public BaseApplicationConfigurationDataProvider(IHubApiWrapper api = null)
        {
            // When no wrapper is passed, the shared HubApiWrapper.Instance is used, which lets
            // callers inject their own.
            Api = api ?? HubApiWrapper.Instance;
        }

        /// <summary>
        /// Update any configuration data
        /// </summary>
        /// <param name="languageCode">The language code for translated strings</param>
        /// <param name="formConfigurationChanged">Form configuration flag</param>
        /// <param name="since">The date of the last successful update</param>
        /// <returns>True, if data configuration was updated</returns>
        public bool UpdateConfigurationData(string languageCode, bool formConfigurationChanged, DateTime? since)
        {
            try
            {
                // When the table is empty, the per-row repository lookup is skipped, because every
                // row must then be new.
                var hasData = Repository.GetCount<TEntity>() > 0;
                int updateCount;
                // Returns true only when at least one entity was saved and the error limit was not
                // hit. Exceptions are recorded with the model name and rethrown to the caller.
                if(TryUpdateConfigurationData(languageCode, formConfigurationChanged, since, hasData, out updateCount))
                {
                    ApplicationUsage.Information(string.Format("{0} {1} updated", updateCount, UsageLogName), null);
                    return true;
                }
            }
            catch(Exception ex)
            {
                ApplicationUsage.RecordError(ex, "Error updating config data for " + UsageLogName);
                throw;
            }
            return false;
        }

        protected bool TryUpdateConfigurationData(string languageCode, bool formConfigurationChanged, DateTime? since, bool hasData, out int updateCount)
        {
            updateCount = 0;
            var entityUpdated = false;
            var totalEntityErrorCount = 0;
            var hasEntityError = false;
            var request = CreateRequestApiData(languageCode, formConfigurationChanged, since);

            var responseRows = 0;
            var hasPagedResponse = PageSize != null && PageSize.Value > 0;
            if(hasPagedResponse)
            {
                // Paging starts at page 1 and uses the subclass's page size.
                request.PageNumber = 1;
                request.PageSize = PageSize.Value;
            }

            do // loop while paging returns data
            {
                HttpStatusCode? statusCode = null;
                Stream contentStream = null;

                if (request != null)
                {
                    statusCode = Api.PostApiData(RemoteDataTargetEndpoint, request, out contentStream, false);
                }

                // A missing status, which happens when no request was built, or a non-success
                // status throws. UpdateConfigurationData then logs the exception and rethrows it.
                if (statusCode == null || !statusCode.Value.IsSuccessStatusCode())
                {
                    throw new InvalidOperationException("Failed to sync " + UsageLogName);
                }

                // A success code other than OK, or a missing stream, returns false at once on any
                // page, even if earlier pages already saved entities.
                if (statusCode.Value != HttpStatusCode.OK || contentStream == null)
                {
                    // response contains no data therefore nothing to do
                    return false;
                }

                var reader = new CsvReader(contentStream);
                reader.IncludesHeader = true;

                // The count is reset for each page because the loop condition compares this page's
                // row count with the page size.
                responseRows = 0;
                foreach (var csvRow in reader)
                {
                    if (totalEntityErrorCount > AllowableEntityErrorCount)
                    {
                        hasEntityError = true;
                        break;
                    }
                    responseRows++;

                    TKey primaryKey = default(TKey);
                    // For an int key the null test is always false, so only the parse result
                    // matters. String and checklist keys are also rejected when null.
                    if (!TryGetPrimaryKeyFromCsvResult(csvRow, out primaryKey) || primaryKey == null)
                    {
                        ApplicationUsage.RecordError(new InvalidOperationException(""), "Unable to determine " + UsageLogName + " primary key", null);
                        totalEntityErrorCount++;
                        continue;
                    }

                    TEntity entity = default(TEntity);
                    // When nothing is found, entity stays null and a new one is created below.
                    if (hasData && TryFindExistingEntity(primaryKey, out entity))
                    {
                        ApplicationUsage.Debug("Found " + UsageLogName + " to update", primaryKey.ToString());
                    }

                    var entityIsNew = false;
                    var entityIsDirty = false;
                    if (entity == null)
                    {
                        entity = CreateNewEntity(primaryKey);
                        // A new entity is always saved, even if UpdateEntityFromCsvResult reports
                        // no field change.
                        entityIsDirty = entityIsNew = true;
                    }

                    if (entity != null)
                    {
                        entityIsDirty |= UpdateEntityFromCsvResult(entity, csvRow);
                        if (entityIsDirty)
                        {
                            // A false return from Save counts toward the error limit, and the
                            // entity is not counted as updated.
                            if (entity.Save())
                            {
                                entityUpdated = true;
                                updateCount++;
                                OnEntityModified(entity, entityIsNew);
                            }
                            else
                            {
                                totalEntityErrorCount++;
                            }
                        }
                    }
                }

                contentStream.Dispose();

                if (hasPagedResponse)
                {
                    // increment the page number so that we can get additional page requests
                    request.PageNumber = request.PageNumber + 1;
                }

            } while (!hasEntityError && hasPagedResponse && responseRows == PageSize); // loop while paging returns data

            return (!hasEntityError && entityUpdated);
        }

        /// <summary>
        /// Passes languageCode and since through to the request. formConfigurationChanged is not
        /// used here but is available to overrides.
        /// </summary>
        protected virtual ModelDataRequest CreateRequestApiData(string languageCode, bool formConfigurationChanged, DateTime? since)
        {
            return new ModelDataRequest
            {
                Model = EntityModelName,
                LanguageCode = languageCode,
                ModifiedSince = since
            };
        }

        protected abstract bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out TKey primaryKey);

        /// <summary>
        /// Looks up the entity by primary key. Any repository exception is treated as not found, so
        /// the row becomes a new entity.
        /// </summary>
        protected virtual bool TryFindExistingEntity(TKey primaryKey, out TEntity entity)
        {
            try
            {
                entity = Repository.GetSingle<TEntity, TKey>(primaryKey);
            }
            catch (Exception)
            {
                entity = null;
            }
            return (entity != null);
        }

        protected abstract TEntity CreateNewEntity(TKey primaryKey);

        protected abstract bool UpdateEntityFromCsvResult(TEntity entity, string[] csvRow);

        /// <summary>
        /// Hook called after each successful save; the base implementation does nothing.
        /// </summary>
        protected virtual void OnEntityModified(TEntity entity, bool isNew) { }
    }
}
