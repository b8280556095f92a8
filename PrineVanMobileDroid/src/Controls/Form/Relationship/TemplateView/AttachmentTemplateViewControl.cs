/*
 * Lists the attachments of one parent entity above an "add" row, and turns camera, gallery and
 * file picks into saved attachment entities. Tapping add opens a dialog with three choices, and
 * each choice first checks permissions. When permissions are missing, it requests them, and
 * OnRequestPermissionsResult resumes the same action once all are granted. Starting a picker
 * raises provider events that register this control as the form activity's result requester, so
 * OnActivityResult can save an AttachmentEntity and rebind the adapter. Adding or removing an
 * attachment marks the root record dirty, and an explicit Save commits pending EditActive flags.
 */
namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView {
    using System;
    using System.Collections.Generic;

    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Support.V4.Content;
    using Android.Support.V7.App;
    using Android.Support.V7.Widget;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using PrineVan.Mobile.Core.I18n;
    using PrineVan.Mobile.Core.Storage.Orm;
    using PrineVan.Mobile.Core.Storage.Orm.Entity;
    using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
    using PrineVan.Mobile.Core.UI.Controller;
    using PrineVan.Mobile.Core.Usage;
    using PrineVan.Mobile.Droid.Activities.Form;
    using PrineVan.Mobile.Droid.Adapters.TemplateView;
    using PrineVan.Mobile.Droid.Adapters.ViewHolders;
    using PrineVan.Mobile.Droid.Application.Attachment;
    using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
    using PrineVan.Platform.Configuration.Forms;

    public class AttachmentTemplateViewControl : BaseRelationshipControl, IAttachmentController, IActivityResultRequester, IRequestPermissionsResultRequester, IBuildMyChildContainers {
        /// <summary>
        /// Cached result of the camera capability check; it stays null until CanTakePictures is
        /// first read.
        /// </summary>
        private bool? canTakePictures;

        public string ParentType { get; set; }

        public int ParentId { get; set; }

        public string RootParentType { get; set; }

        public int RootParentId { get; set; }

        /// <summary>
        /// Fixed name given to the adapter and stored on every attachment entity created here.
        /// </summary>
        public string RelationshipEntityName { get { return "File"; } }

        protected AttachmentAdapter Adapter { get; private set; }

        public int ThumbnailHeight { get; set; }

        public int ThumbnailWidth { get; set; }

        Android.App.Activity IActivityResultRequester.Activity { get { return this.Activity; } }

        Android.App.Activity IRequestPermissionsResultRequester.Activity { get { return this.Activity; } }

        protected IAndroidAttachmentProvider AndroidAttachmentProvider { get; private set; }

        protected AttachmentDialogFragment AttachmentFragment { get; private set; }

        /// <summary>
        /// Attachment whose preview is waiting on a storage permission request; it is replayed when
        /// that request is granted.
        /// </summary>
        protected IAndroidAttachment CachedPreviewAttachment { get; private set; }

        /// <summary>
        /// Evaluated on first read and reused for the life of the control, so later capability
        /// changes are not seen.
        /// </summary>
        protected bool CanTakePictures {
            get {
                if (!this.canTakePictures.HasValue)
                    this.canTakePictures = AndroidControlUtility.CanTakePictures(this);
                return this.canTakePictures.Value;
            }
        }

        /// <summary>
        /// Both request events go to the same handler, so this control registers for the result
        /// before either the camera or the file picker returns.
        /// </summary>
        public AttachmentTemplateViewControl(Context context, IContainer config) : base(context, config) {
            this.AndroidAttachmentProvider = new AndroidAttachmentProvider(this.Activity);
            this.AndroidAttachmentProvider.Camera.PhotoRequested += this.ActivityResultRequested;
            this.AndroidAttachmentProvider.FileStorage.FileRequested += this.ActivityResultRequested;
        }

        protected override void OnCreate() {
            base.OnCreate();
            this.Orientation = Orientation.Vertical;

            // The list sits above the add row because both are added to this vertical layout in
            // that order at the end of the method.
            RecyclerView attachmentList = new RecyclerView(this.Context);
            attachmentList.SetLayoutManager(new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));

            // The adapter reports remove and preview taps back here; this control does the
            // deleting and previewing itself.
            this.Adapter = new AttachmentAdapter(this.RelationshipEntityName);
            this.Adapter.RemoveAttachmentClicked += this.Adapter_RemoveAttachmentClicked;
            this.Adapter.PreviewAttachmentClicked += this.Adapter_PreviewAttachmentClicked;
            attachmentList.SetAdapter(this.Adapter);

            // GetDimension returns pixels as a float, and the value is truncated to int for the
            // padding.
            int topPadding = (int)this.Resources.GetDimension(Resource.Dimension.attachment_add_padding_top);
            int bottomPadding = (int)this.Resources.GetDimension(Resource.Dimension.attachment_add_padding_bottom);
            int leftPadding = (int)this.Resources.GetDimension(Resource.Dimension.attachment_add_padding_left);
            int rightPadding = (int)this.Resources.GetDimension(Resource.Dimension.attachment_add_padding_right);

            var layoutParams = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            LinearLayout addAttachmentLayout = new LinearLayout(this.Context);
            addAttachmentLayout.Background = ContextCompat.GetDrawable(this.Context, Resource.Drawable.form_list_touch_feedback);

            TextView addAttachmentTextView = new TextView(this.Context);
            addAttachmentTextView.Clickable = true;
            // Any earlier dialog is dismissed and a fresh one is built on each tap, with new
            // handlers, so only one picker dialog is shown at a time.
            addAttachmentTextView.Click += (sender, e) => {
                if (this.AttachmentFragment != null)
                    this.AttachmentFragment.Dismiss();

                this.AttachmentFragment = AttachmentDialogFragment.NewInstance(this.CanTakePictures);
                this.AttachmentFragment.RequestCamera += (s, args) => {
                    // With permissions missing, the request is made and this handler stops. The
                    // camera case in OnRequestPermissionsResult starts the photo after the grant.
                    if (AndroidControlUtility.NeedsCameraPermissions(this)) {
                        AndroidControlUtility.RequestMissingCameraPermissions(this);
                        return;
                    }
                    this.AndroidAttachmentProvider.Camera.RequestPhoto();
                };
                this.AttachmentFragment.RequestGallery += (s, args) => {
                    if (AndroidControlUtility.NeedsGalleryPermissions(this)) {
                        AndroidControlUtility.RequestMissingGalleryPermissions(this);
                        return;
                    }
                    // Gallery and file explorer both use the file-storage provider; the
                    // AttachmentType chooses images or documents.
                    this.AndroidAttachmentProvider.FileStorage.RequestFile(AttachmentType.Image);
                };
                this.AttachmentFragment.RequestFileExplorer += (s, args) => {
                    if (AndroidControlUtility.NeedsFileExplorerPermissions(this)) {
                        AndroidControlUtility.RequestMissingFileExplorerPermissions(this);
                        return;
                    }
                    this.AndroidAttachmentProvider.FileStorage.RequestFile(AttachmentType.Document);
                };
                this.AttachmentFragment.Show(this.Activity.SupportFragmentManager, AttachmentDialogFragment.TAG);
            };
            addAttachmentTextView.Text = ApplicationStringProvider.GetString("Form_AddAttachment");
            addAttachmentTextView.SetTextColor(new Color(ContextCompat.GetColor(this.Context, Resource.Color.colorAccent)));
            addAttachmentTextView.SetTextSize(ComplexUnitType.Px, this.Resources.GetDimension(Resource.Dimension.form_row_value_text));
            addAttachmentTextView.SetPadding(leftPadding, topPadding, rightPadding, bottomPadding);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(addAttachmentTextView);
            addAttachmentLayout.AddView(addAttachmentTextView, layoutParams);

            this.AddView(attachmentList);
            this.AddView(addAttachmentLayout, layoutParams);
        }

        /// <summary>
        /// The item is removed from the list only when TryDelete succeeds. The root record is then
        /// marked dirty and the adapter rebinds to show the change.
        /// </summary>
        private void Adapter_RemoveAttachmentClicked(object sender, ViewHolderEventArgs<IAndroidAttachment> e) {
            if (e.Item != null && e.Item.TryDelete()) {
                this.MarkRootParentDirty();
                this.Adapter.Rebind();
            }
        }

        /// <summary>
        /// Previewing needs storage permission. The item is cached so the grant handler can preview
        /// it after the request returns.
        /// </summary>
        private void Adapter_PreviewAttachmentClicked(object sender, ViewHolderEventArgs<IAndroidAttachment> e) {
            if (e.Item != null) {
                if (AndroidControlUtility.NeedsStoragePermissions(this)) {
                    this.CachedPreviewAttachment = e.Item;
                    AndroidControlUtility.RequestMissingStoragePermissions(this);
                    return;
                }

                this.PreviewAttachment(e.Item);
            }
        }

        /// <summary>
        /// ParentId and ParentType must be set before this call, because the adapter loads the
        /// attachments of that parent.
        /// </summary>
        public void DataBind() {
            this.Adapter.ParentId = this.ParentId;
            this.Adapter.ParentType = this.ParentType;
            this.Adapter.DataBind();
        }

        /// <summary>
        /// Attachments need no validation, so this always passes.
        /// </summary>
        public bool Validate() {
            return true;
        }

        /// <summary>
        /// Only an explicit save commits changes. Each attachment of the parent that has a pending
        /// EditActive copies it into Active, clears the pending value and the dirty flag, and is
        /// saved. A non-explicit save leaves pending edits untouched, and true is returned either
        /// way.
        /// </summary>
        public bool Save(bool explicitSave) {
            if (explicitSave) {
                foreach (AttachmentEntity attachment in AttachmentEntityUtilities.GetAttachments(this.ParentType, this.ParentId, true)) {
                    if (attachment.EditActive.HasValue) {
                        attachment.Active = attachment.EditActive.Value;
                        attachment.EditActive = null;
                        attachment.Dirty = false;
                        attachment.Save();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only a RecordEntity root is marked; other root types are left unchanged. The record is
        /// loaded by RootParentId, flagged dirty and saved, so an attachment change counts as a
        /// change to the record.
        /// </summary>
        private void MarkRootParentDirty() {
            if (this.RootParentType == EntityParentUtilities.GetParentType<RecordEntity>()) {
                RecordEntity record = Repository.GetSingle<RecordEntity, int>(this.RootParentId);
                record.Dirty = true;
                record.Save();
            }
        }

        /// <summary>
        /// Registration happens only when the host activity is a form activity; other activities
        /// get no requester set.
        /// </summary>
        private void ActivityResultRequested(object sender, EventArgs args) {
            if (this.Activity is IFormActivity)
                (this.Activity as IFormActivity).CurrentActivityResultRequester = this;
        }

        /// <summary>
        /// A null attachment does nothing, which covers a grant that arrives with no cached
        /// preview. Types other than Image and Document are ignored.
        /// </summary>
        protected void PreviewAttachment(IAndroidAttachment attachment) {
            if (attachment != null) {
                switch (attachment.AttachmentType) {
                    case AttachmentType.Image:
                        this.PreviewImageAttachment(attachment);
                        break;
                    case AttachmentType.Document:
                        this.PreviewDocumentAttachment(attachment);
                        break;
                }
            }
        }

        private void PreviewDocumentAttachment(IAndroidAttachment attachment) {
            attachment.TryOpenAttachment(this.Activity);
        }

        /// <summary>
        /// The preview size is worked out once, as 60% of the display in each direction. For
        /// example, a 1080x1920 display gives 648x1152. If the window manager is missing or throws,
        /// the size stays 0 and is passed to bitmap generation as 0.
        /// </summary>
        private void PreviewImageAttachment(IAndroidAttachment attachment) {
            Bitmap bitmap;
            try {
                if (this.ThumbnailWidth == 0) {
                    DisplayMetrics metrics = new DisplayMetrics();
                    IWindowManager windowManager = this.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                    if (windowManager != null) {
                        windowManager.DefaultDisplay.GetMetrics(metrics);
                        this.ThumbnailWidth = (int)(metrics.WidthPixels * 0.6);
                        this.ThumbnailHeight = (int)(metrics.HeightPixels * 0.6);
                    }
                }
            }
            catch (Exception ex) {
                ApplicationUsage.RecordError(ex, "Failed to determine desired attachment preview size.", null);
            }

            // The dialog is shown only when generation succeeds and yields a bitmap. Errors while
            // building or showing the dialog are recorded instead of thrown.
            if (attachment.TryGenerateBitmap(this.Context, this.ThumbnailWidth, this.ThumbnailHeight, out bitmap) && bitmap != null) {
                try {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this.Context);
                    ImageView imageView = new ImageView(this.Context);
                    imageView.SetImageBitmap(bitmap);
                    builder.SetView(imageView);
                    builder.Create().Show();

                    // The bitmap is disposed and a collection forced right after Show returns.
                    bitmap.Dispose();
                    bitmap = null;
                    GC.Collect();
                }
                catch (Exception ex) {
                    ApplicationUsage.RecordError(ex, "Failed to preview image attachment", null);
                }
            }
        }

        /// <summary>
        /// Result codes this control answers to: gallery, camera and file picks.
        /// </summary>
        IEnumerable<int> IActivityResultRequester.RequestCodes {
            get { return new int[] { ActivityResultRequestCodes.GalleryImageRequest, ActivityResultRequestCodes.CameraImageRequest, ActivityResultRequestCodes.FileRequest }; }
        }

        /// <summary>
        /// The picker dialog is closed first, whatever the outcome, and a result that is not Ok
        /// returns without any message.
        /// </summary>
        void IActivityResultRequester.OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data) {
            if (this.AttachmentFragment != null)
                this.AttachmentFragment.Dismiss();

            if (resultCode != Android.App.Result.Ok)
                return;

            IAndroidAttachment attachment;
            // On success, a new entity is saved that points at the attachment's URI string, marked
            // "Android-URI", with EditActive, Active and Dirty all true. The root record is then
            // marked dirty and the list refreshed.
            if (this.AndroidAttachmentProvider.TryHandleAttachmentResult(this.Context, requestCode, data, out attachment) && attachment != null && this.RelationshipEntityName != null) {
                new AttachmentEntity() {
                    ParentId = this.ParentId,
                    ParentType = this.ParentType,
                    RootParentId = this.RootParentId,
                    RootParentType = this.RootParentType,
                    RelationshipEntityName = this.RelationshipEntityName,
                    FilePath = attachment.Uri.ToString(),
                    FilePathType = "Android-URI",
                    FileName = attachment.DisplayName,
                    AttachmentType = attachment.AttachmentType == AttachmentType.Image ? "Image" : "Document",
                    EditActive = true,
                    Active = true,
                    Dirty = true,
                }.Save();

                this.MarkRootParentDirty();
                this.Adapter.Rebind();
                return;
            }

            // A failed or empty result reaches this error dialog, and its OK button only closes
            // it.
            new AlertDialog.Builder(this.Context)
                .SetTitle(Resource.String.attachment_failed_title)
                .SetMessage(Resource.String.attachment_failed_message)
                .SetPositiveButton(Android.Resource.String.Ok, (sender, e) => { })
                .Show();
        }

        /// <summary>
        /// Permission request codes answered here; each one matches an action that was paused for
        /// permissions.
        /// </summary>
        IEnumerable<int> IRequestPermissionsResultRequester.RequestCodes {
            get { return new int[] { RequestPermissionsResultCodes.CameraPermissionsRequest, RequestPermissionsResultCodes.GalleryPermissionsRequest, RequestPermissionsResultCodes.FileExplorerPermissionsRequest, RequestPermissionsResultCodes.StoragePermissionsRequest }; }
        }

        void IRequestPermissionsResultRequester.OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) {
            if (this.AttachmentFragment != null)
                this.AttachmentFragment.Dismiss();

            // Any denied entry blocks the resume. For example, Granted then Denied gives false and
            // nothing happens. An empty array counts as all granted.
            bool allGranted = true;
            foreach (Permission result in grantResults) {
                if (result != Permission.Granted) {
                    allGranted = false;
                    break;
                }
            }

            if (allGranted) {
                // Each code resumes the action that triggered its request, and the storage code
                // previews the cached attachment.
                switch (requestCode) {
                    case RequestPermissionsResultCodes.CameraPermissionsRequest:
                        this.AndroidAttachmentProvider.Camera.RequestPhoto();
                        break;
                    case RequestPermissionsResultCodes.GalleryPermissionsRequest:
                        this.AndroidAttachmentProvider.FileStorage.RequestFile(AttachmentType.Image);
                        break;
                    case RequestPermissionsResultCodes.FileExplorerPermissionsRequest:
                        this.AndroidAttachmentProvider.FileStorage.RequestFile(AttachmentType.Document);
                        break;
                    case RequestPermissionsResultCodes.StoragePermissionsRequest:
                        this.PreviewAttachment(this.CachedPreviewAttachment);
                        break;
                }
            }
        }
    }
}
