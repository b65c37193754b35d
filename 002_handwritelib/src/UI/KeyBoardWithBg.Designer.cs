namespace handwritelib.UI
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class KeyBoardWithBg
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.smartButton15 = new handwritelib.UI.SmartLabel();
            this.smartButton14 = new handwritelib.UI.SmartLabel();
            this.smartButton13 = new handwritelib.UI.SmartLabel();
            this.smartButton12 = new handwritelib.UI.SmartLabel();
            this.smartButton9 = new handwritelib.UI.SmartLabel();
            this.smartButton8 = new handwritelib.UI.SmartLabel();
            this.smartButton7 = new handwritelib.UI.SmartLabel();
            this.smartButton6 = new handwritelib.UI.SmartLabel();
            this.smartButton5 = new handwritelib.UI.SmartLabel();
            this.smartButton4 = new handwritelib.UI.SmartLabel();
            this.smartButton3 = new handwritelib.UI.SmartLabel();
            this.smartButton2 = new handwritelib.UI.SmartLabel();
            this.SuspendLayout();
            // 
            // smartButton15
            // 
            this.smartButton15.BackColor = System.Drawing.Color.Transparent;
            this.smartButton15.BaseColor = System.Drawing.Color.White;
            this.smartButton15.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton15.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton15.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton15.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton15.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton15.FontAutoAdaption = true;
            this.smartButton15.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton15.ImageWidth = 30;
            this.smartButton15.Location = new System.Drawing.Point(88, 161);
            this.smartButton15.Name = "smartButton15";
            this.smartButton15.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton15.NextLineTxt = "";
            this.smartButton15.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton15.Size = new System.Drawing.Size(80, 70);
            this.smartButton15.TabIndex = 29;
            this.smartButton15.Tag = "0";
            this.smartButton15.Text = "0";
            this.smartButton15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton15.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton14
            // 
            this.smartButton14.BackColor = System.Drawing.Color.Transparent;
            this.smartButton14.BaseColor = System.Drawing.Color.White;
            this.smartButton14.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton14.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton14.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton14.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton14.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton14.FontAutoAdaption = true;
            this.smartButton14.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton14.ImageWidth = 30;
            this.smartButton14.Location = new System.Drawing.Point(2, 160);
            this.smartButton14.Name = "smartButton14";
            this.smartButton14.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton14.NextLineTxt = "";
            this.smartButton14.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton14.Size = new System.Drawing.Size(80, 70);
            this.smartButton14.TabIndex = 28;
            this.smartButton14.Tag = "1";
            this.smartButton14.Text = "1";
            this.smartButton14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton14.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton13
            // 
            this.smartButton13.BackColor = System.Drawing.Color.Transparent;
            this.smartButton13.BaseColor = System.Drawing.Color.White;
            this.smartButton13.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton13.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton13.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton13.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton13.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton13.FontAutoAdaption = true;
            this.smartButton13.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton13.ImageWidth = 30;
            this.smartButton13.Location = new System.Drawing.Point(260, 84);
            this.smartButton13.Name = "smartButton13";
            this.smartButton13.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton13.NextLineTxt = "";
            this.smartButton13.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton13.Size = new System.Drawing.Size(80, 70);
            this.smartButton13.TabIndex = 27;
            this.smartButton13.Tag = "2";
            this.smartButton13.Text = "2";
            this.smartButton13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton13.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton12
            // 
            this.smartButton12.BackColor = System.Drawing.Color.Transparent;
            this.smartButton12.BaseColor = System.Drawing.Color.White;
            this.smartButton12.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton12.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton12.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton12.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton12.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton12.FontAutoAdaption = true;
            this.smartButton12.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton12.ImageWidth = 30;
            this.smartButton12.Location = new System.Drawing.Point(174, 84);
            this.smartButton12.Name = "smartButton12";
            this.smartButton12.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton12.NextLineTxt = "";
            this.smartButton12.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton12.Size = new System.Drawing.Size(80, 70);
            this.smartButton12.TabIndex = 26;
            this.smartButton12.Tag = "3";
            this.smartButton12.Text = "3";
            this.smartButton12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton12.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton9
            // 
            this.smartButton9.BackColor = System.Drawing.Color.Transparent;
            this.smartButton9.BaseColor = System.Drawing.Color.White;
            this.smartButton9.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton9.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton9.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton9.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton9.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton9.FontAutoAdaption = true;
            this.smartButton9.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton9.ImageWidth = 30;
            this.smartButton9.Location = new System.Drawing.Point(260, 7);
            this.smartButton9.Name = "smartButton9";
            this.smartButton9.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton9.NextLineTxt = "";
            this.smartButton9.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton9.Size = new System.Drawing.Size(80, 70);
            this.smartButton9.TabIndex = 24;
            this.smartButton9.Tag = "6";
            this.smartButton9.Text = "6";
            this.smartButton9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton9.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton8
            // 
            this.smartButton8.BackColor = System.Drawing.Color.Transparent;
            this.smartButton8.BaseColor = System.Drawing.Color.White;
            this.smartButton8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton8.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton8.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton8.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton8.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton8.FontAutoAdaption = true;
            this.smartButton8.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton8.ImageWidth = 30;
            this.smartButton8.Location = new System.Drawing.Point(174, 161);
            this.smartButton8.Name = "smartButton8";
            this.smartButton8.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton8.NextLineTxt = "";
            this.smartButton8.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton8.Size = new System.Drawing.Size(80, 70);
            this.smartButton8.TabIndex = 23;
            this.smartButton8.Tag = ".";
            this.smartButton8.Text = ".";
            this.smartButton8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton8.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton7
            // 
            this.smartButton7.BackColor = System.Drawing.Color.Transparent;
            this.smartButton7.BaseColor = System.Drawing.Color.White;
            this.smartButton7.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton7.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton7.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton7.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton7.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton7.FontAutoAdaption = true;
            this.smartButton7.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton7.ImageWidth = 30;
            this.smartButton7.Location = new System.Drawing.Point(174, 7);
            this.smartButton7.Name = "smartButton7";
            this.smartButton7.NextLineFont = new System.Drawing.Font("宋体", 13F);
            this.smartButton7.NextLineTxt = "";
            this.smartButton7.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton7.Size = new System.Drawing.Size(80, 70);
            this.smartButton7.TabIndex = 22;
            this.smartButton7.Tag = "7";
            this.smartButton7.Text = "7";
            this.smartButton7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton6
            // 
            this.smartButton6.BackColor = System.Drawing.Color.Transparent;
            this.smartButton6.BaseColor = System.Drawing.Color.White;
            this.smartButton6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton6.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton6.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton6.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton6.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton6.FontAutoAdaption = true;
            this.smartButton6.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton6.ImageWidth = 30;
            this.smartButton6.Location = new System.Drawing.Point(88, 7);
            this.smartButton6.Name = "smartButton6";
            this.smartButton6.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton6.NextLineTxt = "";
            this.smartButton6.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton6.Size = new System.Drawing.Size(80, 70);
            this.smartButton6.TabIndex = 21;
            this.smartButton6.Tag = "8";
            this.smartButton6.Text = "8";
            this.smartButton6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton5
            // 
            this.smartButton5.BackColor = System.Drawing.Color.Transparent;
            this.smartButton5.BaseColor = System.Drawing.Color.White;
            this.smartButton5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton5.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton5.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton5.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton5.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton5.FontAutoAdaption = true;
            this.smartButton5.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton5.ImageWidth = 30;
            this.smartButton5.Location = new System.Drawing.Point(2, 6);
            this.smartButton5.Name = "smartButton5";
            this.smartButton5.NextLineFont = new System.Drawing.Font("宋体", 13F);
            this.smartButton5.NextLineTxt = "";
            this.smartButton5.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton5.Size = new System.Drawing.Size(80, 70);
            this.smartButton5.TabIndex = 20;
            this.smartButton5.Tag = "9";
            this.smartButton5.Text = "9";
            this.smartButton5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton4
            // 
            this.smartButton4.BackColor = System.Drawing.Color.Transparent;
            this.smartButton4.BaseColor = System.Drawing.Color.White;
            this.smartButton4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton4.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton4.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton4.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton4.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton4.FontAutoAdaption = true;
            this.smartButton4.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton4.ImageWidth = 30;
            this.smartButton4.Location = new System.Drawing.Point(260, 161);
            this.smartButton4.Name = "smartButton4";
            this.smartButton4.NextLineFont = new System.Drawing.Font("宋体", 13F);
            this.smartButton4.NextLineTxt = "";
            this.smartButton4.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton4.Size = new System.Drawing.Size(80, 70);
            this.smartButton4.TabIndex = 19;
            this.smartButton4.Tag = "{BACKSPACE}";
            this.smartButton4.Text = "退格";
            this.smartButton4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton3
            // 
            this.smartButton3.BackColor = System.Drawing.Color.Transparent;
            this.smartButton3.BaseColor = System.Drawing.Color.White;
            this.smartButton3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton3.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton3.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton3.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton3.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton3.FontAutoAdaption = true;
            this.smartButton3.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton3.ImageWidth = 30;
            this.smartButton3.Location = new System.Drawing.Point(2, 83);
            this.smartButton3.Name = "smartButton3";
            this.smartButton3.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton3.NextLineTxt = "";
            this.smartButton3.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton3.Size = new System.Drawing.Size(80, 70);
            this.smartButton3.TabIndex = 18;
            this.smartButton3.Tag = "5";
            this.smartButton3.Text = "5";
            this.smartButton3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // smartButton2
            // 
            this.smartButton2.BackColor = System.Drawing.Color.Transparent;
            this.smartButton2.BaseColor = System.Drawing.Color.White;
            this.smartButton2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.smartButton2.BottomRightFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton2.CornerFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton2.DisableBackgroundColor = System.Drawing.Color.Transparent;
            this.smartButton2.Font = new System.Drawing.Font("微软雅黑", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.smartButton2.FontAutoAdaption = true;
            this.smartButton2.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton2.ImageWidth = 30;
            this.smartButton2.Location = new System.Drawing.Point(88, 84);
            this.smartButton2.Name = "smartButton2";
            this.smartButton2.NextLineFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.smartButton2.NextLineTxt = "";
            this.smartButton2.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(245)))), ((int)(((byte)(230)))));
            this.smartButton2.Size = new System.Drawing.Size(80, 70);
            this.smartButton2.TabIndex = 17;
            this.smartButton2.Tag = "4";
            this.smartButton2.Text = "4";
            this.smartButton2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.smartButton2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyButtonBorder_Click);
            // 
            // KeyBoardWithBg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.smartButton15);
            this.Controls.Add(this.smartButton14);
            this.Controls.Add(this.smartButton13);
            this.Controls.Add(this.smartButton12);
            this.Controls.Add(this.smartButton9);
            this.Controls.Add(this.smartButton8);
            this.Controls.Add(this.smartButton7);
            this.Controls.Add(this.smartButton6);
            this.Controls.Add(this.smartButton5);
            this.Controls.Add(this.smartButton4);
            this.Controls.Add(this.smartButton3);
            this.Controls.Add(this.smartButton2);
            this.Name = "KeyBoardWithBg";
            this.Size = new System.Drawing.Size(345, 236);
            this.ResumeLayout(false);
        }

        #endregion

        private SmartLabel smartButton15;
        private SmartLabel smartButton14;
        private SmartLabel smartButton13;
        private SmartLabel smartButton12;
        private SmartLabel smartButton9;
        private SmartLabel smartButton8;
        private SmartLabel smartButton7;
        private SmartLabel smartButton6;
        private SmartLabel smartButton5;
        private SmartLabel smartButton4;
        private SmartLabel smartButton3;
        private SmartLabel smartButton2;
    }
}
