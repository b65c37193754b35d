using PRIVATO.Business;
using PRIVATO.ServiceModel;
using EVMETOR.Core.Utils;
using EVMETOR.Win;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PRIVATO.Forms
{
    /// <summary>
    /// Edits the PRIVATO parameters (cybr_sys_parameter of type PRIVATO, e.g. bill_query_mode, bl_system_password);
    /// the system password is shown plain and saved encrypted.
    /// </summary>
    public class FrmGeneralSetting : FrmImportBase
    {
        private readonly DCBParameterService _parameterService = new DCBParameterService();
        private readonly DataGridView gridParameters = new DataGridView();
        private readonly Button btnSave = new Button();
        private List<DCBParameter> _parameters;

        public FrmGeneralSetting()
        {
            this.Text = "点菜宝常用参数设置";
            this.ClientSize = new Size(620, 420);
            this.Font = new Font("微软雅黑", 10f);
            this.gridParameters.SetBounds(12, 12, 596, 350);
            this.gridParameters.AllowUserToAddRows = false;
            this.gridParameters.AllowUserToDeleteRows = false;
            this.gridParameters.AutoGenerateColumns = false;
            this.gridParameters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "VchParameter", HeaderText = "参数", ReadOnly = true, Width = 180 });
            this.gridParameters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "VchValue", HeaderText = "值", Width = 150 });
            this.gridParameters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "VchExplain", HeaderText = "说明", ReadOnly = true, Width = 220 });
            this.btnSave.SetBounds(508, 374, 100, 34);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.Controls.Add(this.gridParameters);
            this.Controls.Add(this.btnSave);
            this.Load += new EventHandler(this.FrmGeneralSetting_Load);
        }

        private void FrmGeneralSetting_Load(object sender, EventArgs e)
        {
            _parameters = new List<DCBParameter>(_parameterService.GetAllDCBParameters());
            foreach (var item in _parameters)
            {
                if (item.VchParameter == "bl_system_password")
                    item.VchValue = SIEncrypt.IsscyDecrypt(item.VchValue);
            }
            this.gridParameters.DataSource = _parameters;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            this.gridParameters.EndEdit();
            if (_parameterService.SaveParameter(_parameters))
                this.Close();
            else
                MsgBox.Information("保存失败!", "");
        }
    }
}
