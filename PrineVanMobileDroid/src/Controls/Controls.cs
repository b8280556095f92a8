/*
 * Size enums for icons (Default, Large, Small) and for screen classes.
 */
namespace PrineVan.Mobile.Droid.Controls
{
    public enum IconSize
    { 
        Default,
        Large,
        Small
    }

    public enum ScreenType
    {
        Small,
        Normal,
        Large,
        ExtraLarge
    }
}
