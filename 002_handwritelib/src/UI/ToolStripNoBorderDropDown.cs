using System.Windows.Forms;

namespace handwritelib.UI
{
    /// <summary>
    /// A drop-down that paints no border around its items.
    /// </summary>
    public class ToolStripNoBorderDropDown : ToolStripDropDown
    {
        public ToolStripNoBorderDropDown()
        {
            this.Renderer = new NoBorderRenderer();
        }

        private class NoBorderRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }
    }
}
