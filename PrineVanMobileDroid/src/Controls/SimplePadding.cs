/*
 * Holds optional padding values; in ChangePadding, a null side means that side takes the default
 * form padding.
 */
namespace PrineVan.Mobile.Droid.Controls
{
    public struct SimplePadding
    {
        public int? Left;
        public int? Right;
        public int? Top;
        public int? Bottom;

        /// <summary>
        /// Takes its arguments in top, left, bottom, right order, unlike Android's SetPadding,
        /// which takes left, top, right, bottom.
        /// </summary>
        public SimplePadding(int? top, int? left, int? bottom, int? right)
        {
            Left = left;
            Right = right;
            Bottom = bottom;
            Top = top;
        }
    }
}
