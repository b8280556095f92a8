/*
 * Shows the attachments of one parent record in a RecyclerView and passes each row's remove and
 * preview clicks on to the adapter's own subscribers. DataBind or Rebind queries attachments for
 * ParentType and ParentId, narrowed by the relationship entity name given at construction. Each
 * result is wrapped as an AndroidAttachment and the whole list is refreshed. Every holder created
 * is wired to private forwarding handlers. These read the adapter's delegate fields when a click
 * happens, so subscribers added after the holders exist still receive events.
 */
using Android.Support.V7.Widget;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Application.Attachment;

namespace PrineVan.Mobile.Droid.Adapters.TemplateView
{
	public class AttachmentAdapter : RecyclerView.Adapter, IAdapter<IAndroidAttachment>
	{
		/// <summary>
		/// Backing delegate for RemoveAttachmentClicked. It is null while nobody subscribes, which
		/// the forwarding handler checks before invoking.
		/// </summary>
		private EventHandler<ViewHolderEventArgs<IAndroidAttachment>> removeAttachmentClicked;
		public event EventHandler<ViewHolderEventArgs<IAndroidAttachment>> RemoveAttachmentClicked
		{
			add
			{
				removeAttachmentClicked += value;
			}
			remove
			{
				removeAttachmentClicked -= value;
			}
		}

		private EventHandler<ViewHolderEventArgs<IAndroidAttachment>> previewAttachmentClicked;
		public event EventHandler<ViewHolderEventArgs<IAndroidAttachment>> PreviewAttachmentClicked
		{
			add
			{
				previewAttachmentClicked += value;
			}
			remove
			{
				previewAttachmentClicked -= value;
			}
		}

		/// <summary>
		/// Holds a deferred Select over the query result. Every Count or ElementAt walks it again
		/// and builds new AndroidAttachment wrappers.
		/// </summary>
		public IEnumerable<IAndroidAttachment> Items { get; private set; }

		public override int ItemCount
		{
			get { return Items.Count(); }
		}

		/// <summary>
		/// ParentType and ParentId must be set before DataBind or Rebind, since UpdateDataSet
		/// passes them to the attachment query.
		/// </summary>
		public string ParentType { get; set; }
		public int ParentId { get; set; }
		protected string RelationshipEntityName { get; private set; }

		public AttachmentAdapter (string relationshipEntityName)
		{
			Items = new List<IAndroidAttachment>();
			RelationshipEntityName = relationshipEntityName;
		}

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var attachmentHolder = holder as AttachmentViewHolder;

			if (attachmentHolder != null && position < Items.Count())
			{
				// Clears whatever a recycled holder showed before. A null attachment leaves the
				// row in this reset state.
				attachmentHolder.ResetHolder();
				var attachment = Items.ElementAt(position);
				if (attachment != null)
				{
					attachmentHolder.Attachment = attachment;
				}
			}
		}

		private void AttachmentHolder_RemoveAttachmentClicked(object sender, ViewHolderEventArgs<IAndroidAttachment> e)
		{
			if (removeAttachmentClicked != null)
			{
				removeAttachmentClicked(sender, e);
			}
		}

		private void AttachmentHolder_PreviewAttachmentClicked(object sender, ViewHolderEventArgs<IAndroidAttachment> e)
		{
			if (previewAttachmentClicked != null)
			{
				previewAttachmentClicked(sender, e);
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var holder = new AttachmentViewHolder(LayoutInflater.From (parent.Context).Inflate (Resource.Layout.listview_row_attachments_view_holder, parent, false), true);
			holder.RemoveAttachmentClicked += AttachmentHolder_RemoveAttachmentClicked;
			holder.PreviewAttachmentClicked += AttachmentHolder_PreviewAttachmentClicked;
			return holder;
		}

		public void DataBind ()
		{
			Items = UpdateDataSet();
			NotifyDataSetChanged();
		}

		public void Rebind ()
		{
			Items = UpdateDataSet();
			NotifyDataSetChanged();
		}

		protected IEnumerable<IAndroidAttachment> UpdateDataSet()
		{
			List<IEntityPredicateExpression> criteria = new List<IEntityPredicateExpression>();
			// the relationship entity needs to be supplied before relationship-based queries could be performed
			if (!string.IsNullOrEmpty(RelationshipEntityName))
			{
				criteria.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.RelationshipEntityName == RelationshipEntityName));
			}

			// && binds tighter than ||. A row is kept when it has both FilePath and FilePathType,
			// or when FilePathType is null and SyncActive is true.
			criteria.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.FilePath != null && a.FilePathType != null || a.FilePathType == null && a.SyncActive == true));

			return AttachmentEntityUtilities.GetAttachments(ParentType, ParentId, false, criteria.ToArray()).Select(a => new AndroidAttachment(a));
		}
	}
}
