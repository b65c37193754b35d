namespace JalviNo.Dinner.WCT3.Client
{
    /// <summary>
    /// The head-office helper's main window (helper mode "1").
    /// </summary>
    public class MainCentetForm2 : MainForm
    {
        public MainCentetForm2()
        {
            Text = "微餐厅3.0助手（总部）";
        }
    }
}
