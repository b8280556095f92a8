/*
 * Builds a list dialog whose items depend on one flag fixed at construction, and turns a tapped
 * item position into one of three events. NewInstance and the constructor store the flag.
 * OnCreateDialog reads the flag to decide whether the camera entry heads the list.
 * AttachmentType_Click reads it again to map the position back. Both methods rely on the same item
 * order, so adding or reordering an item means changing both together.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    /// <summary>
    /// Lets the user choose camera, gallery or file explorer; the caller handles the choice through
    /// the events.
    /// </summary>
    public class AttachmentDialogFragment : Android.Support.V4.App.DialogFragment
    {
        #region Static Member(s)
        /// <summary>
        /// Prefix plus the upper-cased type name, giving "X:ATTACHMENTDIALOGFRAGMENT".
        /// </summary>
        public static readonly string TAG = "X:" + typeof( AttachmentDialogFragment ).Name.ToUpper();
        #endregion

        #region Static Methods
        public static AttachmentDialogFragment NewInstance( bool canTakePictures )
        {
            return new AttachmentDialogFragment( canTakePictures );
        }
        #endregion

        #region Private Member(s)
        /// <summary>
        /// These are the backing delegates for the explicit event accessors below.
        /// AttachmentType_Click invokes them directly, and the null-conditional call does nothing
        /// when no handler is attached.
        /// </summary>
        private EventHandler requestCamera;
        private EventHandler requestGallery;
        private EventHandler requestFileExplorer;
        #endregion

        #region Events
        public event EventHandler RequestCamera
        {
            add => requestCamera += value;
            remove => requestCamera -= value;
        }

        public event EventHandler RequestGallery
        {
            add => requestGallery += value;
            remove => requestGallery -= value;
        }


        public event EventHandler RequestFileExplorer
        {
            add => requestFileExplorer += value;
            remove => requestFileExplorer -= value;
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// The private setter means only the constructor assigns this, so the flag cannot change
        /// between building the list and handling a tap.
        /// </summary>
        protected bool CanTakePictures { get; private set; }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Android rebuilds fragments with the empty constructor, so this value and the handlers
        /// are lost after recreation.
        /// </summary>
        public AttachmentDialogFragment( bool canTakePictures )
        {
            CanTakePictures = canTakePictures;
        }
        #endregion

        #region DialogFragment overrides
        /// <inheritdoc />
        public override Dialog OnCreateDialog( Bundle savedInstanceState )
        {
            IList<string> availableSelectionTypes = new List<string>();
            // The camera item is first only when allowed, so list positions move by one without
            // it.
            if ( CanTakePictures )
            {
                availableSelectionTypes.Add( Resources.GetString( Resource.String.AddPhotoFromCameraTitle ) );
            }

            availableSelectionTypes.Add( Resources.GetString( Resource.String.AddPhotoFromPhotoGalleryTitle ) );
            availableSelectionTypes.Add( Resources.GetString( Resource.String.AddFileFromFileExplorerTitle ) );

            // The items are passed as an array in the order added above, so args.Which in the
            // click handler is the index into that same order.
            return new Android.Support.V7.App.AlertDialog.Builder( Activity )
                .SetTitle( Resource.String.AttachmentTypePromptTitle )
                .SetItems( availableSelectionTypes.ToArray(), AttachmentType_Click )
                .Create();
        }
        #endregion

        #region Private
        private void AttachmentType_Click( object sender, DialogClickEventArgs args )
        {
            // With the camera: 0 camera, 1 gallery, 2 files. Without it: 0 gallery, 1 files.
            if ( args.Which == 0 && CanTakePictures )
            {
                requestCamera?.Invoke( this, EventArgs.Empty );
            }
            else if ( ( !CanTakePictures && args.Which == 0 ) || ( CanTakePictures && args.Which == 1 ) )
            {
                requestGallery?.Invoke( this, EventArgs.Empty );
            }
            else
            {
                // Every index not matched above lands here, so the file explorer is raised for
                // index 2 with the camera entry or index 1 without it.
                requestFileExplorer?.Invoke( this, EventArgs.Empty );
            }
        }
        #endregion
    }
}
