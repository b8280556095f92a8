/*
 * Request codes for runtime permission prompts, numbered upward from 100, apart from the 994–999
 * range used for activity results.
 */
namespace PrineVan.Mobile.Droid.Controls.Form
{
    public static class RequestPermissionsResultCodes
    {
        public const int CameraPermissionsRequest = 100;
        public const int GalleryPermissionsRequest = 101;
        public const int FileExplorerPermissionsRequest = 102;
        public const int StoragePermissionsRequest = 103;
    }
}
