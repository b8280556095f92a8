/*
 * Seeds the local FAQ table from a fixed list held in code rather than from the API. Question and
 * answer text come from the default string provider. The list is applied only when
 * CurrentFaqVersion is greater than the highest Version among stored FAQs. Each entry is matched
 * by key, created if missing, and saved only when a field differs. The languageCode,
 * formConfigurationChanged and since arguments are not read.
 */
using System;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Core.Storage.Orm;
using System.Linq;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.I18n;
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class FaqConfigurationDataProvider : IApplicationConfigurationDataProvider
    {
        /// <summary>
        /// Compared with the highest stored Version, where an empty table counts as version 0, so
        /// the first run always seeds.
        /// </summary>
        internal const int CurrentFaqVersion = 1;

        public bool UpdateConfigurationData(string languageCode, bool formConfigurationChanged, DateTime? since)
        {
            var updates = 0;
            var updated = false;
            var savedFaqs = Repository.GetCollection<FaqEntity>();
            var hasData = savedFaqs.Any();
            var currentSavedVersion = hasData ? savedFaqs.Max(f => f.Version) : 0;

            // With CurrentFaqVersion 1 and every entry storing version 1, a second run finds a
            // maximum of 1 and does nothing until the constant is raised.
            if (CurrentFaqVersion > currentSavedVersion)
            {
                // Each entry holds key, filter, list order, version and active flag, separated by
                // commas. The filter is empty for general entries and Audit for audit ones.
                var faqs = new List<string>
                {
                    "FAQ_OfflineUse,,1,1,1",
                    "FAQ_LoadingConfig,,2,1,1",
                    "FAQ_Problems,,3,1,1",
                    "FAQ_Saving,,4,1,1",
                    "FAQ_Drafts,,5,1,1",
                    "FAQ_RecordStatus,,6,1,1",
                    "FAQ_Photos,,7,1,1",
                    "FAQ_WhenSubmitted,,8,1,1",
                    "FAQ_InspectionTeam,Audit,9,1,1",
                    "FAQ_OfflineAudit,Audit,10,1,1",
                    "FAQ_ScheduleInspection,Audit,11,1,1",
                };

                var stringProvider = ApplicationStringProvider.DefaultProvider;
                foreach (var faqCsv in faqs)
                {
                    var faqSaveRequired = false;
                    var faqParts = faqCsv.Split(',');
                    var key = faqParts[0];
                    // Entries are matched to stored FAQs by key. A key cannot contain a comma,
                    // since the entry is split on commas.
                    var faqEntity = hasData ? savedFaqs.FirstOrDefault(f => f.Key == key) : null;

                    if (faqEntity == null)
                    {
                        faqEntity = new FaqEntity();
                        faqEntity.Key = key;
                        faqSaveRequired = true;
                    }

                    // update question
                    var question = stringProvider.GetString(key + "_Question");
                    if (faqEntity.Question != question)
                    {
                        faqEntity.Question = question;
                        faqSaveRequired = true;
                    }

                    // update answer
                    var answer = stringProvider.GetString(key + "_Answer");
                    if (faqEntity.Answer != answer)
                    {
                        faqEntity.Answer = answer;
                        faqSaveRequired = true;
                    }

                    // update module
                    var module = faqParts[1];
                    // An empty filter is stored as an empty string, which replaces any earlier
                    // filter.
                    if (faqEntity.Filter != module)
                    {
                        faqEntity.Filter = module;
                        faqSaveRequired = true;
                    }

                    int listOrder;
                    // An order or version that fails to parse leaves the stored value unchanged.
                    if (!string.IsNullOrEmpty(faqParts[2]) && int.TryParse(faqParts[2], out listOrder) && faqEntity.ListOrder != listOrder)
                    {
                        faqEntity.ListOrder = listOrder;
                        faqSaveRequired = true;
                    }

                    int faqVersion;
                    if (!string.IsNullOrEmpty(faqParts[3]) && int.TryParse(faqParts[3], out faqVersion) && faqEntity.Version != faqVersion)
                    {
                        faqEntity.Version = faqVersion;
                        faqSaveRequired = true;
                    }

                    // update active
                    var active = faqParts[4] == "1";
                    if (faqEntity.Active != active)
                    {
                        faqEntity.Active = active;
                        faqSaveRequired = true;
                    }

                    // The Save result is not checked, and the method returns true when any entry
                    // needed saving.
                    if (faqSaveRequired)
                    {
                        updates++;
                        updated = true;
                        faqEntity.Save();
                    }
                }
            }

            return updated;
        }
    }
}
