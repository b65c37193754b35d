/*
 * Main window for starting, stopping and managing a service through the DCBService singleton. On
 * load it restores a persisted "PRIVATOStart" flag and switches the picture-box toggle to match.
 * Clicking the toggle starts or stops the external exe, undoing the flip if the start fails, and
 * then saves the new state. WndProc hands message 0x500 to DCBService.Receive. The other buttons
 * open settings dialogs, open two text files in Notepad, or open the log folder in Explorer.
 */
namespace PRIVATO
{
    using PRIVATO.Forms;
    using PRIVATO.Properties;
    using PRIVATO.Serivce;
    using EVMETOR.Middleware;
    using EVMETOR.Win;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class FrmPRIVATOMain : FrmImportBase
    {
        /// <summary>
        /// Mirrors the persisted "PRIVATOStart" flag; the manage button refuses to open while this is
        /// false.
        /// </summary>
        public bool _IsServiceStart;
        /// <summary>
        /// WndProc compares against the literal 0x500, not this constant, so the two values must be
        /// changed together.
        /// </summary>
        public const int LOGINFORM_MSG = 0x500;
        private IContainer components;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button btnBase;
        private Button btnDc;
        private Button btnDcbManage;
        private Button btnPswSetting;
        private Button btnSeriesSetting;
        private Button btnTempSetting;
        private Button btnLog;
        private PictureBox pbDCBServiceStart;
        private Label label1;
        private Label label2;
        private Label label3;
        private Panel panel1;
        private Button btnCommonSetting;

        public FrmPRIVATOMain()
        {
            this.InitializeComponent();
        }

        private void FrmDCBMain_Load(object sender, EventArgs e)
        {
            // Only the exact string "1" counts as started. Load restores just the flag and the
            // image; it does not call StartDCBExe.
            if (CommFunc.GetHideParaValue("PRIVATOStart", "", "para") == "1")
            {
                this._IsServiceStart = true;
                this.pbDCBServiceStart.Image = Resources.Open;
            }
            CommFunc.UnzipPRIVATOText();
            this.btnDc.Focus();
        }

        private void btnPswSetting_Click(object sender, EventArgs e)
        {
            new FrmPSWSetting().ShowDialog();
        }

        private void btnCommonSetting_Click(object sender, EventArgs e)
        {
            new FrmGeneralSetting().ShowDialog();
        }

        private void btnTempSetting_Click(object sender, EventArgs e)
        {
            new FrmTmpDishSetting().ShowDialog();
        }

        private void btnSeriesSetting_Click(object sender, EventArgs e)
        {
            new FrmChooseType().ShowDialog();
        }

        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == 0x500)
            {
                // IntPtr.ToInt32 throws OverflowException in a 64-bit process if LParam is outside
                // the int range.
                DCBService.Instance.Receive(msg.LParam.ToInt32());
            }
            // The base handler still runs after the message is forwarded, so default processing is
            // kept.
            base.WndProc(ref msg);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true stops Escape from reaching the focused control once the form has
            // closed.
            if (keyData == Keys.Escape)
            {
                base.Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void pbDCBServiceStart_Click(object sender, EventArgs e)
        {
            // The flag is flipped first so the branch sees the requested state. If the start
            // fails, it is flipped back and the method returns before the image or the stored
            // value changes.
            this._IsServiceStart = !this._IsServiceStart;
            if (this._IsServiceStart)
            {
                if (!DCBService.Instance.StartDCBExe(GlobalConfig.Current.CurrentMainHandle))
                {
                    this._IsServiceStart = !this._IsServiceStart;
                    return;
                }
                this.pbDCBServiceStart.Image = Resources.Open;
            }
            else
            {
                // Stopping has no failure check, so the image and the stored "0" always follow.
                DCBService.Instance.StopDCBExe();
                this.pbDCBServiceStart.Image = Resources.Close;
            }
            // This saves to the same key and section that Load reads.
            CommFunc.SetHideParaValue("PRIVATOStart", this._IsServiceStart ? "1" : "0", "para");
        }

        private void btnDcbManage_Click(object sender, EventArgs e)
        {
            // Only the in-memory flag is checked; after Load it can be true from the stored value
            // alone.
            if (!this._IsServiceStart)
            {
                MsgBox.Information("请先开启服务!", "");
            }
            else
            {
                DCBService.Instance.ShowDcbWindow();
            }
        }

        private void btnBase_Click(object sender, EventArgs e)
        {
            try
            {
                // The path is built from the application base directory, not the working
                // directory. Any exception from Process.Start is swallowed, so the user sees no
                // error.
                Process.Start("notepad.exe", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT", "基站.TXT"));
            }
            catch (Exception)
            {
            }
        }

        private void btnDc_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("notepad.exe", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT", "点菜机.TXT"));
            }
            catch (Exception)
            {
            }
        }

        private void btnLog_Click(object sender, EventArgs e)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "LogPRIVATO");
                if (!Directory.Exists(path))
                {
                    // The folder is created first so Explorer can open it even before any log has
                    // been written.
                    Directory.CreateDirectory(path);
                }
                Process.Start("explorer.exe", path);
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnTempSetting and btnPswSetting are created hidden, so their click handlers only run if
        /// something else makes them visible.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmPRIVATOMain));
            this.btnTempSetting = new Button();
            this.btnCommonSetting = new Button();
            this.btnPswSetting = new Button();
            this.btnSeriesSetting = new Button();
            this.pbDCBServiceStart = new PictureBox();
            this.label1 = new Label();
            this.btnDcbManage = new Button();
            this.btnBase = new Button();
            this.btnLog = new Button();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.btnDc = new Button();
            this.panel1 = new Panel();
            ((ISupportInitialize)this.pbDCBServiceStart).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.btnTempSetting.BackColor = Color.FromArgb(200, 100, 0);
            this.btnTempSetting.FlatStyle = FlatStyle.Flat;
            this.btnTempSetting.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnTempSetting.ForeColor = Color.White;
            this.btnTempSetting.Location = new Point(50, 0x90);
            this.btnTempSetting.Margin = new Padding(3, 4, 3, 4);
            this.btnTempSetting.Name = "btnTempSetting";
            this.btnTempSetting.Size = new Size(170, 60);
            this.btnTempSetting.TabIndex = 1;
            this.btnTempSetting.Text = "临时菜类别及厨打设置";
            this.btnTempSetting.UseVisualStyleBackColor = false;
            this.btnTempSetting.Visible = false;
            this.btnTempSetting.Click += new EventHandler(this.btnTempSetting_Click);
            this.btnCommonSetting.BackColor = Color.FromArgb(200, 100, 0);
            this.btnCommonSetting.FlatStyle = FlatStyle.Flat;
            this.btnCommonSetting.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnCommonSetting.ForeColor = Color.White;
            this.btnCommonSetting.Location = new Point(0xfc, 0x2f);
            this.btnCommonSetting.Margin = new Padding(3, 4, 3, 4);
            this.btnCommonSetting.Name = "btnCommonSetting";
            this.btnCommonSetting.Size = new Size(170, 60);
            this.btnCommonSetting.TabIndex = 2;
            this.btnCommonSetting.Text = "点菜宝常用参数设置";
            this.btnCommonSetting.UseVisualStyleBackColor = false;
            this.btnCommonSetting.Click += new EventHandler(this.btnCommonSetting_Click);
            this.btnPswSetting.BackColor = Color.FromArgb(200, 100, 0);
            this.btnPswSetting.FlatStyle = FlatStyle.Flat;
            this.btnPswSetting.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnPswSetting.ForeColor = Color.White;
            this.btnPswSetting.Location = new Point(0xfc, 0x90);
            this.btnPswSetting.Margin = new Padding(3, 4, 3, 4);
            this.btnPswSetting.Name = "btnPswSetting";
            this.btnPswSetting.Size = new Size(170, 60);
            this.btnPswSetting.TabIndex = 3;
            this.btnPswSetting.Text = "点菜宝通讯参数设置";
            this.btnPswSetting.UseVisualStyleBackColor = false;
            this.btnPswSetting.Visible = false;
            this.btnPswSetting.Click += new EventHandler(this.btnPswSetting_Click);
            this.btnSeriesSetting.BackColor = Color.FromArgb(200, 100, 0);
            this.btnSeriesSetting.FlatStyle = FlatStyle.Flat;
            this.btnSeriesSetting.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnSeriesSetting.ForeColor = Color.White;
            this.btnSeriesSetting.Location = new Point(50, 0x2f);
            this.btnSeriesSetting.Margin = new Padding(3, 4, 3, 4);
            this.btnSeriesSetting.Name = "btnSeriesSetting";
            this.btnSeriesSetting.Size = new Size(170, 60);
            this.btnSeriesSetting.TabIndex = 4;
            this.btnSeriesSetting.Text = "点菜宝可下载大类设置";
            this.btnSeriesSetting.UseVisualStyleBackColor = false;
            this.btnSeriesSetting.Click += new EventHandler(this.btnSeriesSetting_Click);
            this.pbDCBServiceStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pbDCBServiceStart.BackColor = Color.Transparent;
            this.pbDCBServiceStart.Image = Resources.Close;
            this.pbDCBServiceStart.Location = new Point(0x5b, 0x12);
            this.pbDCBServiceStart.Margin = new Padding(3, 4, 3, 4);
            this.pbDCBServiceStart.Name = "pbDCBServiceStart";
            this.pbDCBServiceStart.Size = new Size(0x3f, 0x20);
            this.pbDCBServiceStart.TabIndex = 0x1a;
            this.pbDCBServiceStart.TabStop = false;
            this.pbDCBServiceStart.Click += new EventHandler(this.pbDCBServiceStart_Click);
            this.label1.AutoSize = true;
            this.label1.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.label1.Location = new Point(11, 0x12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x4a, 0x15);
            this.label1.TabIndex = 0x1b;
            this.label1.Text = "开启服务";
            this.btnDcbManage.BackColor = Color.FromArgb(0xff, 100, 0);
            this.btnDcbManage.FlatStyle = FlatStyle.Flat;
            this.btnDcbManage.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnDcbManage.ForeColor = Color.White;
            this.btnDcbManage.Location = new Point(0x59, 0x7d);
            this.btnDcbManage.Margin = new Padding(3, 4, 3, 4);
            this.btnDcbManage.Name = "btnDcbManage";
            this.btnDcbManage.Size = new Size(0xbf, 0x3d);
            this.btnDcbManage.TabIndex = 0x30;
            this.btnDcbManage.Text = "无线点菜机管理";
            this.btnDcbManage.UseVisualStyleBackColor = false;
            this.btnDcbManage.Click += new EventHandler(this.btnDcbManage_Click);
            this.btnBase.BackColor = Color.CornflowerBlue;
            this.btnBase.FlatStyle = FlatStyle.Flat;
            this.btnBase.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnBase.ForeColor = Color.White;
            this.btnBase.Location = new Point(50, 0x2e);
            this.btnBase.Margin = new Padding(3, 4, 3, 4);
            this.btnBase.Name = "btnBase";
            this.btnBase.Size = new Size(0x68, 0x3a);
            this.btnBase.TabIndex = 0x2f;
            this.btnBase.Text = "基站";
            this.btnBase.UseVisualStyleBackColor = false;
            this.btnBase.Click += new EventHandler(this.btnBase_Click);
            this.btnLog.BackColor = Color.Teal;
            this.btnLog.FlatStyle = FlatStyle.Flat;
            this.btnLog.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnLog.ForeColor = Color.White;
            this.btnLog.Location = new Point(0x325, 0x84);
            this.btnLog.Margin = new Padding(3, 4, 3, 4);
            this.btnLog.Name = "btnLog";
            this.btnLog.Size = new Size(0xa6, 0x36);
            this.btnLog.TabIndex = 50;
            this.btnLog.Text = "查看点菜宝日志";
            this.btnLog.UseVisualStyleBackColor = false;
            this.btnLog.Click += new EventHandler(this.btnLog_Click);
            this.groupBox1.Controls.Add(this.btnSeriesSetting);
            this.groupBox1.Controls.Add(this.btnTempSetting);
            this.groupBox1.Controls.Add(this.btnCommonSetting);
            this.groupBox1.Controls.Add(this.btnPswSetting);
            this.groupBox1.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.groupBox1.Location = new Point(0x59, 0x1e4);
            this.groupBox1.Margin = new Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(3, 4, 3, 4);
            this.groupBox1.Size = new Size(0x372, 0xdb);
            this.groupBox1.TabIndex = 0x33;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "其他设置";
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.btnDc);
            this.groupBox2.Controls.Add(this.btnBase);
            this.groupBox2.Font = new Font("微软雅黑", 12f);
            this.groupBox2.Location = new Point(0x59, 0xe4);
            this.groupBox2.Margin = new Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(3, 4, 3, 4);
            this.groupBox2.Size = new Size(0x372, 0xe5);
            this.groupBox2.TabIndex = 0x34;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "设置：启用前要先设置基站和点菜机，设置好后重启服务生效";
            this.label3.AutoSize = true;
            this.label3.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.label3.Location = new Point(0xe9, 0x91);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x222, 0x15);
            this.label3.TabIndex = 50;
            this.label3.Text = "格式： 点菜机编号(3位)+空格(1位)+基站号(1位), 如001 1      1个点菜机1行";
            this.label2.AutoSize = true;
            this.label2.Font = new Font("微软雅黑", 12f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.label2.Location = new Point(0xe9, 0x3b);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x214, 0x15);
            this.label2.TabIndex = 0x31;
            this.label2.Text = "格式： 基站号(1位)+空格(1位)+串口号(4位)，如1 COM1       1个基站1行";
            this.btnDc.BackColor = Color.CornflowerBlue;
            this.btnDc.FlatStyle = FlatStyle.Flat;
            this.btnDc.Font = new Font("微软雅黑", 11f, FontStyle.Bold);
            this.btnDc.ForeColor = Color.White;
            this.btnDc.Location = new Point(50, 0x85);
            this.btnDc.Margin = new Padding(3, 4, 3, 4);
            this.btnDc.Name = "btnDc";
            this.btnDc.Size = new Size(0x68, 0x3a);
            this.btnDc.TabIndex = 0x30;
            this.btnDc.Text = "点菜宝";
            this.btnDc.UseVisualStyleBackColor = false;
            this.btnDc.Click += new EventHandler(this.btnDc_Click);
            this.panel1.Controls.Add(this.pbDCBServiceStart);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(0x59, 0x1d);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(200, 0x43);
            this.panel1.TabIndex = 0x35;
            base.AutoScaleDimensions = new SizeF(7f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.ClientSize = new Size(0x400, 0x300);
            base.Controls.Add(this.panel1);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.btnLog);
            base.Controls.Add(this.btnDcbManage);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Margin = new Padding(3, 6, 3, 6);
            base.MaximizeBox = false;
            base.Name = "FrmPRIVATOMain";
            this.Text = "点菜宝监控";
            base.Load += new EventHandler(this.FrmDCBMain_Load);
            ((ISupportInitialize)this.pbDCBServiceStart).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
