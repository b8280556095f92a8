/*
 * Distinct request codes for activity results, counting down from 999, so each result can be
 * matched to the request that started it.
 */
namespace PrineVan.Mobile.Droid.Controls.Form
{
    public static class ActivityResultRequestCodes
    {
        public const int GalleryImageRequest = 999;
        public const int CameraImageRequest = 998;
        public const int TreeLookupRequest = 997;
        public const int FileRequest = 996;
        public const int ChecklistDrillthroughRequest = 995;
        public const int AutoSuggestLookupRequest = 994;
    }
}
