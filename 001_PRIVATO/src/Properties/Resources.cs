using System.Drawing;

namespace PRIVATO.Properties
{
    /// <summary>
    /// The images of the PRIVATO windows. The product's pictures were not shipped: blank placeholders, green for the
    /// service switched on, grey for off.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Open
        {
            get { return Placeholder(Color.SeaGreen); }
        }

        internal static Bitmap Close
        {
            get { return Placeholder(Color.Silver); }
        }

        private static Bitmap Placeholder(Color color)
        {
            var bitmap = new Bitmap(63, 32);
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.Clear(color);
            return bitmap;
        }
    }
}
