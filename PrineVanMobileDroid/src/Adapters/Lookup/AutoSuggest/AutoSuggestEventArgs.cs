/*
 * Carries the id of the tapped suggestion, as a string, to SuggestionClicked handlers.
 */
using System;
using System.Linq;

namespace PrineVan.Mobile.Droid.Adapters.Lookup.AutoSuggest
{
    public class AutoSuggestEventArgs : EventArgs
    {
        public string SelectedEntityId { get; set; }
        public AutoSuggestEventArgs(string selectedEntityId)
        {
            SelectedEntityId = selectedEntityId;
        }
    }
}
