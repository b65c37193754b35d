using System.Windows.Forms;

namespace EVMETOR.Win
{
    /// <summary>The base of the windows that modules add to the POS client.</summary>
    public class FrmImportBase : Form
    {
        public FrmImportBase()
        {
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
