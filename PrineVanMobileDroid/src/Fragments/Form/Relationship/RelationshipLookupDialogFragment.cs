/*
 * Shows an alert dialog that lists items by their display text and reports the user's choice
 * through a callback given at construction. The selection starts as a new list built from the
 * given selected items, so toggling never changes the caller's collection. In multi mode, check
 * toggles update the selection and the OK button hands it to the callback. In single mode, tapping
 * a row replaces the selection, calls the callback and dismisses the dialog at once. Subclasses
 * supply the item text and the equality comparer used to match selected items against the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public abstract class RelationshipLookupDialogFragment<T> : DialogFragment
    {
        private string Title;

        protected IEnumerable<T> Items;

        private Action<IEnumerable<T>> ItemsSelectedHandler = a => { };
        protected abstract IEqualityComparer<T> EqualityComparer { get; }
        protected abstract string GetItemText(T item);

        protected IList<T> SelectedItems { get; private set; }

        protected bool AllowMultiple { get; private set; }

        public RelationshipLookupDialogFragment(string title, IEnumerable<T> items, IEnumerable<T> selectedItems, bool allowMultiple, Action<IEnumerable<T>> onItemsSelectedHandler)
        {
            this.Title = title;
            this.Items = items;
            // A null selection becomes an empty list, so the later Clear, Add and Contains calls
            // need no null check.
            this.SelectedItems = selectedItems != null ? selectedItems.ToList() : new List<T>();
            this.AllowMultiple = allowMultiple;
            this.ItemsSelectedHandler = onItemsSelectedHandler;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var alert = new AlertDialog.Builder(this.Activity, Droid.Resource.Style.VelocityDialogTheme);

            if (!String.IsNullOrEmpty(this.Title))
            {
                alert.SetTitle(this.Title);
            }

            if (this.AllowMultiple == true)
            {
                alert.SetMultiChoiceItems(
                    this.Items.Select(i => this.GetItemText(i)).ToArray(), 
                    this.GetArrayOfCheckedItems(), 
                    this.OnMultiItemSelected);

                // Only multi mode has an OK button, and it passes the selection as toggled so far.
                alert.SetPositiveButton(Resource.String.button_ok, delegate
                {
                    this.ItemsSelectedHandler.Invoke(this.SelectedItems);
                });
            }
            else
            {
                // Passing -1 leaves every row unchecked when no selected item matches.
                alert.SetSingleChoiceItems(
                    this.Items.Select(i => this.GetItemText(i)).ToArray(),
                    this.GetIndexOfSelectedItem(),
                    this.OnItemSelected);
            }

            // Cancel closes the dialog without calling the handler.
            alert.SetNegativeButton(Resource.String.button_cancel, delegate { });

            return alert.Create();
        }

        protected void OnItemSelected(object sender, DialogClickEventArgs args)
        {
            this.SelectedItems.Clear();
            // args.Which is the row index, and it lines up with Items because the text array was
            // built from the same sequence in the same order.
            this.SelectedItems.Add(this.Items.ElementAt(args.Which));

            this.ItemsSelectedHandler.Invoke(this.SelectedItems);

            Dismiss();
        }

        protected void OnMultiItemSelected(object sender, DialogMultiChoiceClickEventArgs args)
        {
            T itemClicked = this.Items.ElementAt(args.Which);

            if (args.IsChecked == true)
            {
                this.SelectedItems.Add(itemClicked);
            }
            else
            {
                // Removal goes through the subclass comparer rather than default equality. Except
                // also collapses any duplicates left among the remaining items.
                this.SelectedItems = this.SelectedItems.Except(new List<T> { itemClicked }, this.EqualityComparer).ToList();
            }
        }

        /// <summary>
        /// Builds one flag per item, in Items order, that is true where the selection holds an
        /// equal item; for example, items A, B, C with B selected give false, true, false.
        /// </summary>
        private bool[] GetArrayOfCheckedItems()
        {
            IList<bool> items = new List<bool>();

            foreach (T item in this.Items)
            {
                items.Add(this.SelectedItems.Contains(item, this.EqualityComparer));
            }

            return items.ToArray();
        }

        /// <summary>
        /// Returns the position of the first selected item within Items, or -1 if nothing is
        /// selected or it isn't found; for example, B selected among A, B, C gives 1.
        /// </summary>
        private int GetIndexOfSelectedItem()
        {
            if (this.SelectedItems != null && this.SelectedItems.Any())
            {
                T selectedItem = this.SelectedItems.FirstOrDefault();

                int counter = 0;
                foreach (T item in this.Items)
                {
                    if (this.EqualityComparer.Equals(selectedItem, item))
                    {
                        return counter;
                    }

                    counter++;
                }
            }

            return -1;
        }
    }
}
