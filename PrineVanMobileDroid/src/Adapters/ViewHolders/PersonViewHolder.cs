/*
 * Specializes the auto-suggest row for people: it shows the person's display name and, when
 * present, the email as the second line.
 */
using Android.Views;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public class PersonViewHolder : AutoSuggestEntityViewHolder<PersonEntity>
    {
        public PersonViewHolder(View itemView) : base(itemView)
        {

        }

        /// <summary>
        /// A null Item is skipped, so the row keeps the texts from its previous binding.
        /// </summary>
        protected override void OnUpdateViewHolder()
        {
            if (Item != null)
            {
                PrimaryIdentifierTextView.Text = Item.DisplayName;
                SecondaryIdentifierTextView.Text = Item.Email;
                // The secondary line is marked not visible when the email is null or empty, so a
                // person without an email shows only the name.
                SecondaryIdentifierTextView.SetVisible(!string.IsNullOrEmpty(Item.Email), true);
            }
        }
    }
}
