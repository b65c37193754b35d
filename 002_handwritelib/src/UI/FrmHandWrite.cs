using EVMETOR;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace handwritelib.UI
{
    /// <summary>
    /// The handwriting dialog: strokes on the pad are recognised into candidates, a picked candidate
    /// is added to the content; price and quantity are keyed on the keypad. OK and Cancel set ResultData.
    /// </summary>
    public class FrmHandWrite : Form
    {
        private const int CandidateCount = 10;

        private readonly GParm _param;
        private readonly int _maxLength;
        private readonly List<List<Point>> _strokes = new List<List<Point>>();
        private List<Point> _stroke;

        private readonly TextBox txtContent = new TextBox();
        private readonly SmartLabel[] candidates = new SmartLabel[CandidateCount];
        private readonly PictureBoxEx pad = new PictureBoxEx();
        private readonly TextBox txtPrice = new TextBox();
        private readonly TextBox txtQty = new TextBox();
        private readonly KeyBoardWithBg keyBoard = new KeyBoardWithBg();
        private readonly P_Button btnSwitchOld = new P_Button();
        private TextBox _keyTarget;
        private bool _replaceOnKey = true;

        /// <summary>
        /// The result handWrite returns; it stays a cancel until OK is pressed.
        /// </summary>
        public GResult<GHWContent> ResultData { get; set; }

        public FrmHandWrite()
        {
            _param = SpContext.GetMcContext().SParam;
            _maxLength = SISString.TryInt(_param.MaxLength, 10);
            ResultData = new GResult<GHWContent> { MsgCode = 0, Message = "取消手写输入" };

            this.Name = "FrmHandWrite";
            this.Text = string.IsNullOrEmpty(_param.FuncTitle) ? _param.ProductName : _param.ProductName + " - " + _param.FuncTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.BackColor = Color.FromArgb(236, 236, 236);

            txtContent.Name = "txtContent";
            txtContent.Font = new Font("微软雅黑", 18F);
            txtContent.SetBounds(20, 16, 560, 40);
            txtContent.MaxLength = _maxLength;
            txtContent.ReadOnly = true;
            txtContent.BackColor = Color.White;
            txtContent.Text = SISString.TryStr(_param.VchPrintMemo, "");
            Controls.Add(txtContent);

            for (int i = 0; i < CandidateCount; i++)
            {
                SmartLabel c = new SmartLabel();
                c.Name = "candidate" + i;
                c.Font = new Font("微软雅黑", 18F);
                c.TextAlign = ContentAlignment.MiddleCenter;
                c.BaseColor = Color.White;
                c.SetBounds(20 + i * 56, 66, 52, 52);
                c.Click += Candidate_Click;
                candidates[i] = c;
                Controls.Add(c);
            }

            // Stroke mode 1 writes across a wide pad, mode 2 on a square one.
            pad.Name = "pad";
            pad.SetBounds(20, 128, _param.StroksMode == "1" ? 560 : 300, 300);
            pad.BorderStyle = BorderStyle.FixedSingle;
            pad.BackColor = Color.White;
            pad.BackGroundText = "请在此处手写";
            pad.Image = new Bitmap(pad.Width, pad.Height);
            pad.MouseDown += Pad_MouseDown;
            pad.MouseMove += Pad_MouseMove;
            pad.MouseUp += Pad_MouseUp;
            Controls.Add(pad);

            AddButton("btnClear", "清除", 20, (s, e) => ClearPad());
            AddButton("btnBack", "退格", 130, (s, e) =>
            {
                if (txtContent.Text.Length > 0)
                {
                    txtContent.Text = txtContent.Text.Substring(0, txtContent.Text.Length - 1);
                }
            });
            btnSwitchOld.Name = "btnSwitchOld";
            btnSwitchOld.BtnText = "键盘输入";
            btnSwitchOld.Font = new Font("微软雅黑", 12F);
            btnSwitchOld.SetBounds(240, 440, 100, 44);
            btnSwitchOld.Visible = _param.IsHideSwitchOldBtn != "1";
            btnSwitchOld.Click += (s, e) =>
            {
                // The old input: the content box takes typed text instead of the pad.
                txtContent.ReadOnly = !txtContent.ReadOnly;
                btnSwitchOld.BtnText = txtContent.ReadOnly ? "键盘输入" : "手写输入";
                if (!txtContent.ReadOnly)
                {
                    txtContent.Focus();
                }
            };
            Controls.Add(btnSwitchOld);

            bool showPrice = _param.IsShowPrice == "1";
            bool showQty = _param.IsShowQty == "1";
            keyBoard.Name = "keyBoard";
            keyBoard.BackColor = this.BackColor;
            keyBoard.Location = new Point(610, 128);
            keyBoard.Visible = showPrice || showQty;
            keyBoard.ClickBackEvent += KeyBoard_ClickBackEvent;
            Controls.Add(keyBoard);
            AddNumber(txtPrice, "txtPrice", "加价", 16, _param.NumPriceAdd, showPrice);
            AddNumber(txtQty, "txtQty", "数量", 66, _param.NumNum, showQty);
            _keyTarget = showPrice ? txtPrice : txtQty;

            int right = showPrice || showQty ? keyBoard.Right : 580;
            AddButton("btnOk", "确定", right - 210, (s, e) => Finish(true));
            AddButton("btnCancel", "取消", right - 100, (s, e) => Finish(false));
            this.ClientSize = new Size(right + 20, 500);
        }

        private void AddButton(string name, string text, int x, EventHandler click)
        {
            P_Button b = new P_Button();
            b.Name = name;
            b.BtnText = text;
            b.Font = new Font("微软雅黑", 12F);
            b.SetBounds(x, 440, 100, 44);
            b.Click += click;
            Controls.Add(b);
        }

        private void AddNumber(TextBox box, string name, string caption, int y, decimal? value, bool visible)
        {
            Label label = new Label();
            label.Text = caption;
            label.Font = new Font("微软雅黑", 12F);
            label.SetBounds(610, y + 8, 60, 30);
            label.Visible = visible;
            Controls.Add(label);
            box.Name = name;
            box.Font = new Font("微软雅黑", 16F);
            box.SetBounds(680, y, keyBoard.Width - 70, 40);
            box.Text = (value ?? 0M).ToString("0.##");
            box.Visible = visible;
            box.Enter += (s, e) =>
            {
                _keyTarget = box;
                _replaceOnKey = true;
            };
            Controls.Add(box);
        }

        private void KeyBoard_ClickBackEvent(string key)
        {
            // The first key after a field is entered replaces its start value.
            string text = _replaceOnKey ? "" : _keyTarget.Text;
            _replaceOnKey = false;
            if (key == "{BACKSPACE}")
            {
                _keyTarget.Text = text.Length > 0 ? text.Substring(0, text.Length - 1) : "";
            }
            else
            {
                _keyTarget.Text = text + key;
            }
        }

        private void Pad_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _stroke = new List<Point> { e.Location };
                _strokes.Add(_stroke);
                pad.Text = "-";
            }
        }

        private void Pad_MouseMove(object sender, MouseEventArgs e)
        {
            if (_stroke != null && _stroke[_stroke.Count - 1] != e.Location)
            {
                using (Graphics g = Graphics.FromImage(pad.Image))
                using (Pen pen = new Pen(Color.Black, 4F))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawLine(pen, _stroke[_stroke.Count - 1], e.Location);
                }
                _stroke.Add(e.Location);
                pad.Invalidate();
            }
        }

        private void Pad_MouseUp(object sender, MouseEventArgs e)
        {
            if (_stroke == null)
            {
                return;
            }
            _stroke = null;
            List<string> found = StrokeRecognizer.Classify(_strokes, pad.Size, CandidateCount);
            for (int i = 0; i < CandidateCount; i++)
            {
                candidates[i].Text = i < found.Count ? found[i] : "";
            }
        }

        private void Candidate_Click(object sender, EventArgs e)
        {
            string text = ((SmartLabel)sender).Text;
            if (text.Length > 0 && txtContent.Text.Length + text.Length <= _maxLength)
            {
                txtContent.Text += text;
            }
            ClearPad();
        }

        private void ClearPad()
        {
            _strokes.Clear();
            _stroke = null;
            using (Graphics g = Graphics.FromImage(pad.Image))
            {
                g.Clear(Color.Transparent);
            }
            pad.Text = "";
            pad.Invalidate();
            foreach (SmartLabel c in candidates)
            {
                c.Text = "";
            }
        }

        private void Finish(bool ok)
        {
            if (ok)
            {
                GHWContent content = new GHWContent
                {
                    Content = txtContent.Text,
                    Price = SISString.TryDec(txtPrice.Text),
                    Qty = SISString.TryDec(txtQty.Text)
                };
                ResultData = new GResult<GHWContent> { MsgCode = 1, Message = "", Data = new List<GHWContent> { content } };
            }
            this.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
            this.Close();
        }
    }
}
