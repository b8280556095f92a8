/*
 * Shows a search screen where typed text filters suggestions for a related entity and hands the
 * chosen entity's id, or the typed text, back to the calling activity. OnCreate reads limits,
 * labels and the entity name from intent extras, takes the lookup and configuration context from
 * the application item holder, and picks an adapter by entity name. Text changes drive the
 * adapter's filter once the typed length reaches the threshold. A suggestion tap or the Done item
 * sets an Ok result. The close button, empty Done text and setup or handler failures set Canceled
 * and finish.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Adapters;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Adapters.Lookup.AutoSuggest;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Activities.Form
{
    [Activity(ParentActivity = typeof(FormActivity))]
    public class AutoSuggestLookupActivity : BaseActivity
    {
        public const string ACTIVITY_KEY = "AutoSuggestLookupActivity";

        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        protected IFormRelationshipLookup Lookup { get; private set; }

        protected IConfigurationContext ConfigurationContext { get; private set; }

        protected int SuggestionThreshold { get; private set; }

        protected string RelationshipEntityName { get; private set; }

        /// <summary>
        /// Stays null unless the intent carries a positive value; the -1 default and zero both
        /// leave it unset.
        /// </summary>
        protected virtual int? MinimumItems { get; private set; }

        protected virtual int? MaximumItems { get; private set; }

        protected bool AllowFreeText { get; private set; }

        protected EditText SuggestEditText { get; private set; }

        protected RecyclerView SuggestionRecyclerView { get; private set; }

        protected TextView SuggestionTextView { get; private set; }

        protected TextView NoResultsTextView { get; private set; }

        protected IAutoSuggestLookupAdapter AutoSuggestLookupAdapter { get; private set; }

        /// <summary>
        /// Keys for the lookup and configuration context in the application item holder, so the
        /// starting code has to store both under these names before launching.
        /// </summary>
        public static class RegisteredItem
        {
            public const string AutoSuggestLookup = "AutoSuggestLookup";
            public const string AutoSuggestConfigurationContext = "AutoSuggestConfigurationContext";
        }

        /// <summary>
        /// The first group of keys is read in OnCreate; ResultSelectedId and ResultSelectedText are
        /// written into the result intent returned to the caller.
        /// </summary>
        public static class Extra
        {
            public const string MinimumItems = "MinimumItems";
            public const string MaximumItems = "MaximumItems";
            public const string SuggestionThreshold = "SuggestionThreshold";
            public const string AllowTextValue = "AllowTextValue";
            public const string ResultSelectedText = "ResultSelectedText";
            public const string ResultSelectedId = "ResultSelectedId";
            public const string RelationshipEntityName = "RelationshipEntityName";
            public const string ContainerName = "ContainerName";
            public const string AutoSuggestEditTextHintText = "AutoSuggestEditTextHintText";
            public const string AutoSuggestNoRecordsTextViewText = "AutoSuggestNoRecordsTextViewText";
            public const string AutoSuggestLabelTextViewText = "AutoSuggestLabelTextViewText";
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Cleared both when no adapter matches the entity name and when any exception is
            // thrown; either case ends the activity through OnFatalError.
            var success = true;

            SetContentView(Resource.Layout.activity_auto_suggest_lookup);

            var toolbar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_close);

            NoResultsTextView = FindViewById<TextView>(Resource.Id.autoSuggestNoResultTextView);
            SuggestionRecyclerView = FindViewById<RecyclerView>(Resource.Id.autoSuggestRecyclerView);

            SuggestEditText = FindViewById<EditText>(Resource.Id.autoSuggestEditText);
            SuggestionTextView = FindViewById<TextView>(Resource.Id.autoSuggestLabelTextView);

            try
            {
                // Without an intent, RelationshipEntityName stays null, so GetAdapter's
                // ToLowerInvariant throws and the catch below turns that into a fatal error.
                if (Intent != null)
                {
                    var minimumItems = Intent.GetIntExtra(Extra.MinimumItems, -1);
                    // -1 is the "not supplied" default, and zero is treated the same way, so only
                    // positive counts are stored.
                    if (minimumItems > 0)
                    {
                        MinimumItems = minimumItems;
                    }

                    var maximumItems = Intent.GetIntExtra(Extra.MaximumItems, -1);
                    if (maximumItems > 0)
                    {
                        MaximumItems = maximumItems;
                    }

                    // With no extra, the default of 3 means filtering starts at the third typed
                    // character.
                    SuggestionThreshold = Intent.GetIntExtra(Extra.SuggestionThreshold, 3);
                    AllowFreeText = Intent.GetBooleanExtra(Extra.AllowTextValue, false);
                    RelationshipEntityName = Intent.GetStringExtra(Extra.RelationshipEntityName);

                    // Lookup and ConfigurationContext must be set before GetAdapter below, because
                    // the person adapter receives both in its constructor.
                    Lookup = VelocityApplication.ApplicationItemsHolder.RetrieveItem<IFormRelationshipLookup>(RegisteredItem.AutoSuggestLookup);
                    ConfigurationContext = VelocityApplication.ApplicationItemsHolder.RetrieveItem<IConfigurationContext>(RegisteredItem.AutoSuggestConfigurationContext);

                    SupportActionBar.Title = Intent.GetStringExtra(Extra.ContainerName);
                    SuggestEditText.Hint = Intent.GetStringExtra(Extra.AutoSuggestEditTextHintText);
                    SuggestionTextView.Text = Intent.GetStringExtra(Extra.AutoSuggestLabelTextViewText);
                    NoResultsTextView.Text = Intent.GetStringExtra(Extra.AutoSuggestNoRecordsTextViewText);
                }

                AutoSuggestLookupAdapter = GetAdapter(RelationshipEntityName);
                if (AutoSuggestLookupAdapter != null)
                {
                    // Handlers are attached only when an adapter exists, because the text handler
                    // uses the adapter without a null check.
                    AutoSuggestLookupAdapter.SuggestionClicked += Adapter_SuggestionClicked;
                    var layout = new LinearLayoutManager(this);
                    SuggestionRecyclerView.SetLayoutManager(layout);
                    SuggestionRecyclerView.SetAdapter(AutoSuggestLookupAdapter.RecyclerViewAdapter);
                    SuggestionRecyclerView.AddOnScrollListener(new InfiniteRecyclerViewOnScrollListener(layout, 5));

                    // Subscribed last, so no filtering runs before the adapter and the recycler
                    // view are wired together.
                    SuggestEditText.TextChanged += SuggestEditText_TextChanged;
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception ex)
            {
                ApplicationUsage.RecordError(ex, "Failed to create AutoSuggest Activity", RelationshipEntityName);
                success = false;
            }

            // Finishing from inside OnCreate returns Canceled, telling the caller nothing was
            // chosen.
            if (!success)
            {
                OnFatalError();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The Done item is added without an explicit id, so Android gives it 0, which is the
            // value case 0 in OnOptionsItemSelected matches.
            if (AllowFreeText)
            {
                menu.Add(Resources.GetText(Resource.String.done)).SetShowAsAction(ShowAsAction.Always);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Back finishes without calling SetResult, so the caller receives Android's default
        /// canceled result.
        /// </summary>
        public override void OnBackPressed()
        {
            ReturnToParentActivity();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Done: an exact text match returns its id; otherwise the text is returned only
                // when free text is allowed. If neither applies, the result is still Ok but
                // carries no extras.
                case 0:
                    if (!string.IsNullOrEmpty(SuggestEditText.Text))
                    {
                        var intent = new Intent();

                        string id;
                        if (AutoSuggestLookupAdapter.TryExactMatchEntityByTextSuggestion(SuggestEditText.Text, out id) && !string.IsNullOrEmpty(id))
                        {
                            intent.PutExtra(Extra.ResultSelectedId, id);
                        }
                        else if (AllowFreeText)
                        {
                            intent.PutExtra(Extra.ResultSelectedText, SuggestEditText.Text);
                        }

                        SetResult(Result.Ok, intent);
                        ReturnToParentActivity();
                        return true;
                    }

                    // Empty text is treated like closing the screen.
                    SetResult(Result.Canceled);
                    ReturnToParentActivity();
                    return true;

                case Android.Resource.Id.Home:
                    SetResult(Result.Canceled);
                    ReturnToParentActivity();
                    return true;

                default:
                    return false;
            }
        }

        private void OnFatalError()
        {
            SetResult(Result.Canceled);
            ReturnToParentActivity();
        }

        private void ReturnToParentActivity()
        {
            Finish();
            OverridePendingTransition(Resource.Animation.in_from_left, Resource.Animation.out_to_right);
        }

        /// <summary>
        /// Matches names case-insensitively, so "Person" or "PERSON" both yield a
        /// PersonAutoSuggestAdapter. Any other name returns null, which OnCreate treats as fatal,
        /// and a null name throws.
        /// </summary>
        protected virtual IAutoSuggestLookupAdapter GetAdapter(string relationshipEntityName)
        {
            switch (relationshipEntityName.ToLowerInvariant())
            {
                case "person":
                    return new PersonAutoSuggestAdapter(this, Lookup, ConfigurationContext);
                default:
                    return null;
            }
        }

        private void SuggestEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Italic while empty, when the hint shows; normal once the user types.
                SuggestEditText.SetTypeface(null, string.IsNullOrEmpty(SuggestEditText.Text) ? TypefaceStyle.Italic : TypefaceStyle.Normal);

                // Example with threshold 3: "ab" clears the filter and hides the no-results text,
                // while "abc" applies the filter.
                if (SuggestEditText.Text != null && SuggestEditText.Text.Length >= SuggestionThreshold)
                {
                    // Scrolls back to the top so the new results start from the first item.
                    SuggestionRecyclerView.SmoothScrollToPosition(0);
                    AutoSuggestLookupAdapter.ApplyFilter(SuggestEditText.Text);
                    // The no-results text shows only when free text is not allowed and the filter
                    // left zero items; with free text, the typed value is itself a usable answer.
                    AndroidControlUtility.SetVisible(NoResultsTextView, !AllowFreeText && AutoSuggestLookupAdapter.ItemCount == 0);
                }
                else
                {
                    AutoSuggestLookupAdapter.ApplyFilter(null);
                    AndroidControlUtility.SetVisible(NoResultsTextView, false);
                }
            }
            catch (Exception ex)
            {
                ApplicationUsage.RecordError(ex, "Failed handling a change in the AutoSuggest text.", RelationshipEntityName);
                OnFatalError();
            }
        }

        /// <summary>
        /// A tapped suggestion always returns the entity id, never text, and closes at once.
        /// </summary>
        private void Adapter_SuggestionClicked(object sender, AutoSuggestEventArgs e)
        {
            try
            {
                var intent = new Intent();
                intent.PutExtra(Extra.ResultSelectedId, e.SelectedEntityId);

                SetResult(Result.Ok, intent);

                ReturnToParentActivity();
            }
            catch (Exception ex)
            {
                ApplicationUsage.RecordError(ex, "Failed handling a AutoSuggest selection.", RelationshipEntityName);
                OnFatalError();
            }
        }
    }
}
