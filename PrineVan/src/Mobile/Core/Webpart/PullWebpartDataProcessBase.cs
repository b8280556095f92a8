/*
 * Template for pulling one webpart's data. Process checks ReadyToProcess, then asks the subclass
 * for a context string, the parameters and the pull itself, and maps the outcome to a
 * PullWebpartDataResult. An exception is recorded with the context and reported as Error, a false
 * pull as Failure, and an empty payload as NoData. Only a non-empty payload is stored in
 * SerializedData, before OnSuccess runs.
 */
using System;

using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Webpart
{
    public abstract class PullWebpartDataProcessBase<TParameters>
    {
        protected string SerializedData { get; private set; }

        protected abstract string GetProcessingContext();
        protected abstract TParameters GetParameters();
        protected abstract bool TryPull(TParameters parameters, out string serializedData);

        public PullWebpartDataResult Process()
        {
            string context = null;
            string serializedData = null;

            if (!ReadyToProcess())
            {
                return PullWebpartDataResult.Skipped;
            }

            // OnFailure runs inside the try, so an exception thrown from it is reported as Error
            // and OnError also runs.
            try
            {
                // Obtain the processing context (primarily used for error handling/logging)
                context = GetProcessingContext();

                // Get the proceesing parameters
                TParameters parameters = GetParameters();

                // Attempt to pull the data
                if (!TryPull(parameters, out serializedData))
                {
                    OnFailure();
                    return PullWebpartDataResult.Failure;
                }
            }
            catch (Exception ex)
            {
                // context is still null here if GetProcessingContext itself threw.
                ApplicationUsage.RecordError(ex, "Could not pull data for webpart", context);
                OnError();
                return PullWebpartDataResult.Error;
            }

            if (string.IsNullOrEmpty(serializedData))
            {
                OnNoData();
                return PullWebpartDataResult.NoData;
            }
            else
            {
                // Set only on success; every other outcome leaves any earlier value in place.
                this.SerializedData = serializedData;
                OnSuccess();
                return PullWebpartDataResult.Success;
            }           
        }

        protected virtual bool ReadyToProcess()
        {
            return true;
        }

        protected virtual void OnSuccess() { }
        protected virtual void OnNoData() { }
        protected virtual void OnFailure() { }
        protected virtual void OnError() { }
    }
}
