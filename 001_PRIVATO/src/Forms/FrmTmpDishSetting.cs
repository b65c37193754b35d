using EVMETOR.Win;

namespace PRIVATO.Forms
{
    /// <summary>The temporary-dish class and kitchen-print settings; its button in the main window is hidden, so it holds nothing.</summary>
    public class FrmTmpDishSetting : FrmImportBase
    {
        public FrmTmpDishSetting()
        {
            this.Text = "临时菜类别及厨打设置";
        }
    }
}
