/*
 * Builds GraphicsPath outlines of rectangles with some or all corners rounded, for drawing UI
 * shapes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace handwritelib.UI
{
    public static class GraphicsPathHelper
    {

        public static GraphicsPath CreatePath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            GraphicsPath path = new GraphicsPath();

            //绘制圆角的时候，需要减去的尺寸值
            int corValue = correction ? 1 : 0;

            // radius is passed to AddArc as the arc's width and height, so it is the corner's
            // diameter. For rect (0,0,100,40), radius 10 and correction true, the top-right arc
            // starts at x = 100-10-1 = 89.
            switch (style)
            {
                case RoundStyle.None:
                    path.AddRectangle(rect);
                    break;
                case RoundStyle.All:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddArc(rect.Right - radius - corValue, rect.Y, radius, radius, 270, 90);
                    path.AddArc(rect.Right - radius - corValue, rect.Bottom - radius - corValue, radius, radius, 0, 90);
                    path.AddArc(rect.X, rect.Bottom - radius - corValue, radius, radius, 90, 90);
                    break;
                // Each side style rounds two corners and draws one straight edge on the other
                // side. GraphicsPath joins consecutive arcs and lines itself.
                case RoundStyle.Left:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddLine(rect.Right - corValue, rect.Y, rect.Right - corValue, rect.Bottom - corValue);
                    path.AddArc(rect.X, rect.Bottom - radius - corValue, radius, radius, 90, 90);
                    break;
                case RoundStyle.Right:
                    path.AddArc(rect.Right - radius - corValue, rect.Y, radius, radius, 270, 90);
                    path.AddArc(rect.Right - radius - corValue, rect.Bottom - radius - corValue, radius, radius, 0, 90);
                    path.AddLine(rect.X, rect.Bottom - corValue, rect.X, rect.Y);
                    break;
                case RoundStyle.Top:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddArc(rect.Right - radius - corValue, rect.Y, radius, radius, 270, 90);
                    path.AddLine(rect.Right - corValue, rect.Bottom - corValue, rect.X, rect.Bottom - corValue);
                    break;
                case RoundStyle.Bottom:
                    path.AddArc(rect.Right - radius - corValue, rect.Bottom - radius - corValue, radius, radius, 0, 90);
                    path.AddArc(rect.X, rect.Bottom - radius - corValue, radius, radius, 90, 90);
                    path.AddLine(rect.X, rect.Y, rect.Right - corValue, rect.Y);
                    break;
            }
            // Closes the figure with a segment from the last point back to the start of the first
            // arc or line.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// width and height are used as the right and bottom coordinates, not as sizes, so they
        /// match the size only when x and y are 0. With x 0, y 0, width 100, height 40 and radius
        /// 8, the arcs sit at (0,0), (92,0), (92,32) and (0,32).
        /// </summary>
        public static GraphicsPath CreateRoundRect(float x, float y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(x, y, radius, radius, 180, 90);
            gp.AddArc(width - radius, y, radius, radius, 270, 90);
            gp.AddArc(width - radius, height - radius, radius, radius, 0, 90);
            gp.AddArc(x, height - radius, radius, radius, 90, 90);
            gp.CloseAllFigures();
            return gp;
        }
    }
}
