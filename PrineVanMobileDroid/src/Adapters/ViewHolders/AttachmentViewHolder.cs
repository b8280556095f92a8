/*
 * Binds one attachment row in a RecyclerView: it shows the attachment's display name and a preview
 * icon, and it raises events when the user asks to preview or remove the attachment. Setting
 * Attachment is what binds the views, and binding also subscribes the remove icon's click handler,
 * which ResetHolder later unsubscribes. A tap on the whole row is handled only when the
 * constructor was told to open on click. That tap raises PreviewAttachmentClicked when the
 * attachment has a Uri, and otherwise shows a not-found dialog.
 */
using Android.Content;
using Android.Net;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Application.Attachment;
using PrineVan.Mobile.Droid.Controls;
using static Android.Views.View;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public class AttachmentViewHolder : RecyclerView.ViewHolder, IOnClickListener
    {
        /// <summary>
        /// Backing delegate for the remove event, so the holder can test it for null and invoke it
        /// with itself as sender.
        /// </summary>
        private EventHandler<ViewHolderEventArgs<IAndroidAttachment>> removeAttachmentClicked;
        public event EventHandler<ViewHolderEventArgs<IAndroidAttachment>> RemoveAttachmentClicked
        {
            add { removeAttachmentClicked += value; }
            remove { removeAttachmentClicked -= value; }
        }

        /// <summary>
        /// Backing delegate for the preview event, raised only from the row click and only when a
        /// Uri exists.
        /// </summary>
        private EventHandler<ViewHolderEventArgs<IAndroidAttachment>> previewAttachmentClicked;
        public event EventHandler<ViewHolderEventArgs<IAndroidAttachment>> PreviewAttachmentClicked
        {
            add { previewAttachmentClicked += value; }
            remove { previewAttachmentClicked -= value; }
        }

        protected Context Context { get; private set; }

        /// <summary>
        /// Every assignment through the property below rebinds the views.
        /// </summary>
        IAndroidAttachment attachment;
        public IAndroidAttachment Attachment
        {
            get { return attachment; }
            set
            {
                attachment = value;
                BindAttachment(attachment);
            }
        }

        protected ImageView PreviewIcon { get; private set; }
        protected ImageView RemoveIcon { get; private set; }
        protected TextView AttachmentNameTextView { get; private set; }

        /// <summary>
        /// When openOnClick is false, no row click listener is set, so neither the preview event
        /// nor the not-found dialog can ever be triggered from this holder.
        /// </summary>
        public AttachmentViewHolder(View itemView, bool openOnClick) : base(itemView)
        {
            Context = itemView.Context;

            PreviewIcon = itemView.FindViewById<ImageView>(Resource.Id.velocity_row_type_attachment_preview);
            RemoveIcon = itemView.FindViewById<ImageView>(Resource.Id.velocity_row_type_attachment_remove);
            AttachmentNameTextView = itemView.FindViewById<TextView>(Resource.Id.velocity_row_type_attachment_file_name);

            if(openOnClick)
            {
                itemView.SetOnClickListener(this);
            }
        }

        /// <summary>
        /// Raises RemoveAttachmentClicked with this holder as sender and whatever attachment is
        /// bound at click time.
        /// </summary>
        private void RemoveIcon_Click(object sender, EventArgs e)
        {
            if (removeAttachmentClicked != null)
            {
                removeAttachmentClicked(this, new ViewHolderEventArgs<IAndroidAttachment>(Attachment));
            }
        }

        /// <summary>
        /// Each non-null bind adds one subscription and this call removes one, so the two should be
        /// paired when a holder is recycled. With two binds and no reset in between, a single tap
        /// on the remove icon raises RemoveAttachmentClicked twice.
        /// </summary>
        public void ResetHolder()
        {
            RemoveIcon.Click -= RemoveIcon_Click;
        }

        /// <summary>
        /// A null entity is skipped, so the views keep whatever the previous bind wrote.
        /// </summary>
        private void BindAttachment(IAndroidAttachment entity)
        {
            if (entity != null)
            {
                AttachmentNameTextView.Text = entity.DisplayName;
                // Passes whether the attachment has a Uri as the visibility flag, so a file
                // without a local Uri gets no preview icon.
                PreviewIcon.SetVisible(entity.Uri != null, true);
                RemoveIcon.Click += RemoveIcon_Click;
            }
        }

        void IOnClickListener.OnClick(View v)
        {
            // A missing attachment and an attachment without a Uri both fall through to the
            // dialog.
            if (Attachment != null && Attachment.Uri != null)
            {
                if (previewAttachmentClicked != null)
                {
                    previewAttachmentClicked(this, new ViewHolderEventArgs<IAndroidAttachment>(Attachment));
                }
            }
            else
            {
                // The Ok handler is empty. The button only dismisses the dialog, which AlertDialog
                // buttons do by default.
                new AlertDialog
                    .Builder(Context)
                    .SetMessage(Resource.String.Common_NotFoundInLocalStorage)
                    .SetPositiveButton(Resource.String.CommonActions_Ok, (a, b) => { })
                .Show();
            }
        }
    }
}
