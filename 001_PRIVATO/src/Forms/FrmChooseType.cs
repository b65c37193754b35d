using PRIVATO.Business;
using PRIVATO.ServiceModel;
using EVMETOR.Win;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PRIVATO.Forms
{
    /// <summary>
    /// Chooses the dish series that the handhelds download: saved as the comma list of series numbers in the
    /// parameter dcb_download_series_bl.
    /// </summary>
    public class FrmChooseType : FrmImportBase
    {
        public const string SeriesParameter = "dcb_download_series_bl";
        private readonly DCBParameterService _parameterService = new DCBParameterService();
        private readonly CheckedListBox lstSeries = new CheckedListBox();
        private readonly Button btnSave = new Button();
        private IList<DCBDishSeries> _series;

        public FrmChooseType()
        {
            this.Text = "点菜宝可下载大类设置";
            this.ClientSize = new Size(360, 420);
            this.Font = new Font("微软雅黑", 10f);
            this.lstSeries.SetBounds(12, 12, 336, 350);
            this.lstSeries.CheckOnClick = true;
            this.btnSave.SetBounds(248, 374, 100, 34);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.Controls.Add(this.lstSeries);
            this.Controls.Add(this.btnSave);
            this.Load += new EventHandler(this.FrmChooseType_Load);
        }

        private void FrmChooseType_Load(object sender, EventArgs e)
        {
            var current = _parameterService.GetAllDCBParameters().FirstOrDefault(p => p.VchParameter == SeriesParameter);
            var chosen = (current == null || current.VchValue == null ? "" : current.VchValue).Split(',').Select(s => s.Trim()).ToList();
            _series = _parameterService.GetDishSeries();
            foreach (var item in _series)
            {
                item.IsChoose = chosen.Contains((item.SeriesNo ?? "").Trim()) ? "1" : "0";
                this.lstSeries.Items.Add(string.Format("{0} {1}", (item.SeriesNo ?? "").Trim(), item.SeriesName), item.IsChoose == "1");
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < _series.Count; i++)
                _series[i].IsChoose = this.lstSeries.GetItemChecked(i) ? "1" : "0";
            var value = string.Join(",", _series.Where(s => s.IsChoose == "1").Select(s => (s.SeriesNo ?? "").Trim()));
            var parameter = new DCBParameter { VchParameter = SeriesParameter, VchValue = value, VchExplain = "点菜宝可下载大类" };
            if (_parameterService.SaveParameter(new List<DCBParameter> { parameter }))
                this.Close();
            else
                MsgBox.Information("保存失败!", "");
        }
    }
}
