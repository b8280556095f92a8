/*
 * Adapts a lookup that holds one entity to the base control's multi-selection contract. The
 * SelectedItems collection is built from, and written back to, the single SelectedItem that
 * derived classes store. Reading yields a list of zero or one item. Writing keeps only the first
 * item of the given sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    /// <summary>
    /// Base form lookup control
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public abstract class BaseSingleLookupControl<TEntity> : BaseLookupControl<TEntity>
            where TEntity : class, IEntity, new()
    {

        #region Properties
        /// <inheritdoc />
        protected override IEnumerable<TEntity> SelectedItems
        {
            get
            {
                // A new list is built on every read, so changing the returned list never changes
                // the selection.
                List<TEntity> items = new List<TEntity>();
                if (SelectedItem != null)
                {
                    items.Add(SelectedItem);
                }

                return items;
            }
            set
            {
                // A null assignment leaves the current selection untouched. An empty sequence
                // clears it, because FirstOrDefault yields null, as when OnClearInvalidSelections
                // assigns an empty sequence.
                if (value != null)
                {
                    // Any items past the first are dropped; for example, assigning two entities
                    // keeps only the first.
                    SelectedItem = value.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected abstract TEntity SelectedItem { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new form lookup control
        /// </summary>        /// 
        /// <param name="context"></param>
        /// <param name="config"></param>
        public BaseSingleLookupControl(Context context, IContainer config)
            : base(context, config)
        {

        }
        #endregion
    }
}
