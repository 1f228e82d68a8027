// Stand-in for the ToastNotifications package, which is not served here; holds only the members
// this project calls.
using System.Windows;

namespace ToastNotifications.Position
{
    public enum Corner
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// Places messages at a corner of the primary screen's work area, the first at the corner and
    /// later ones stacked away from it.
    /// </summary>
    public class PrimaryScreenPositionProvider
    {
        private readonly Corner _corner;
        private readonly double _offsetX;
        private readonly double _offsetY;

        public PrimaryScreenPositionProvider(Corner corner, double offsetX, double offsetY)
        {
            _corner = corner;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        /// <summary>
        /// Top-left point of a window of the given size, with stackedHeight taken by the messages
        /// nearer the corner.
        /// </summary>
        internal Point GetPosition(double width, double height, double stackedHeight)
        {
            var area = SystemParameters.WorkArea;
            switch (_corner)
            {
                case Corner.TopLeft:
                    return new Point(area.Left + _offsetX, area.Top + _offsetY + stackedHeight);
                case Corner.TopRight:
                    return new Point(area.Right - _offsetX - width, area.Top + _offsetY + stackedHeight);
                case Corner.BottomLeft:
                    return new Point(area.Left + _offsetX, area.Bottom - _offsetY - stackedHeight - height);
                default:
                    return new Point(area.Right - _offsetX - width, area.Bottom - _offsetY - stackedHeight - height);
            }
        }
    }
}
