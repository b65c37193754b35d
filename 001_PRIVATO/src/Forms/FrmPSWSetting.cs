using EVMETOR.Win;

namespace PRIVATO.Forms
{
    /// <summary>The handheld communication settings; its button in the main window is hidden, so it holds nothing.</summary>
    public class FrmPSWSetting : FrmImportBase
    {
        public FrmPSWSetting()
        {
            this.Text = "点菜宝通讯参数设置";
        }
    }
}
