/*
 * Draws a panel as a rounded button: property setters and mouse handlers only record state and
 * call Invalidate, and OnPaint reads all of it back on each repaint. The mouse handlers move a
 * private three-value state between none, hover and pressed. OnPaint picks the fill from the
 * selected or the normal colour, and GetSimilarColor darkens it while the control is enabled and
 * hovered or pressed. The fill shape and the border come from GraphicsPathHelper.CreatePath over a
 * rectangle inset by the border width, and the text is centred over both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace handwritelib.UI
{
    public class P_Button : Panel
    {
        public P_Button()
        {
            // Double buffering plus user painting lets OnPaint draw each frame off-screen and skip
            // the separate background erase, which cuts flicker across the many repaints that
            // hover and press changes trigger.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer |
                          ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.UserPaint, true);
        }

        #region "ButtonState"
        enum State { None, Hover, Pressed };
        /// <summary>
        /// Written only by the mouse overrides and read by OnPaint to pick the fill shade.
        /// </summary>
        State mButtonState = State.None;
        #endregion

        #region "DotNetProperties"

        string _btnText = "";
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("按钮文本")]
        [Category("外观")]
        [DefaultValue("")]
        public string BtnText
        {
            get => _btnText;
            set
            {
                _btnText = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Corner radius handed to CreatePath for both the fill path and the border path.
        /// </summary>
        int _radius = 8;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("圆角的弧度")]
        [Category("外观")]
        [DefaultValue(8)]
        public int Radius
        {
            get => _radius;
            set
            {
                _radius = value;
            }
        }

        Color _borderColor = Color.Black;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("边框颜色")]
        [Category("外观")]
        [DefaultValue(typeof(Color), "0,0,0")]
        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
                this.Invalidate();
            }
        }

        int _borderWidth = 1;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("边框粗细")]
        [Category("外观")]
        [DefaultValue(1)]
        public int BorderWeight
        {
            get => _borderWidth;
            set
            {
                // Negative widths are ignored and the previous value is kept; zero is accepted and
                // turns the border off in OnPaint.
                if (value >= 0)
                {
                    _borderWidth = value;
                }
            }
        }

        /// <summary>
        /// Fill used while not selected; the default Transparent lets the parent background show
        /// through the rounded shape.
        /// </summary>
        Color _fillColor = Color.Transparent;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("填充颜色")]
        [Category("外观")]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color FillColor
        {
            get => _fillColor;
            set
            {
                _fillColor = value;
                this.Invalidate();
            }
        }

        bool _selected;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("选中状态")]
        [Category("外观")]
        [DefaultValue(false)]
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Replaces FillColor while Selected is true; hover and press shade this colour in the same
        /// way.
        /// </summary>
        Color _sldFillColor = Color.Transparent;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("选中时的填充颜色")]
        [Category("外观")]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color SldFillColor
        {
            get => _sldFillColor;
            set
            {
                _sldFillColor = value;
                this.Invalidate();
            }
        }

        #endregion

        #region <覆盖控件鼠标事件>

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            mButtonState = State.Hover;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mButtonState = State.None;
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button changes the pressed look; other buttons still reach the base
            // handler and raise its events but leave the state untouched.
            if (e.Button == MouseButtons.Left)
            {
                mButtonState = State.Pressed;
                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                // Release returns to None, not Hover, even with the cursor still over the control,
                // so hover shading returns only on the next MouseEnter.
                mButtonState = State.None;
                this.Invalidate();
            }
        }
        #endregion

        #region <颜色计算>
        /// <summary>
        /// Scales each RGB channel by the factor and clamps it to 0..255, e.g. (200,100,50) at 0.8
        /// gives (160,80,40). Alpha is not carried over, so the result is always opaque:
        /// Transparent (alpha 0, channels 255) at 0.9 becomes opaque (229,229,229). Factors above 1
        /// lighten, and the clamp keeps channels from passing 255.
        /// </summary>
        public static Color GetSimilarColor(Color baseColor, double similarity)
        {
            int r = Clamp((int)(baseColor.R * similarity), 0, 255);
            int g = Clamp((int)(baseColor.G * similarity), 0, 255);
            int b = Clamp((int)(baseColor.B * similarity), 0, 255);
            return Color.FromArgb(r, g, b);
        }

        private static int Clamp(int value, int min, int max)
        {
            return Math.Min(max, Math.Max(value, min));
        }
        #endregion

        #region "绘图"
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                // No border is drawn when it would match the fill colour or has zero width; wid
                // then stays 0, so the fill covers the full client area.
                bool _drawborder = _borderColor != _fillColor && _borderWidth > 0;
                int wid = 0;
                if (_drawborder)
                    wid = _borderWidth;

                if (_selected)
                {
                    //选中状态
                    Color _fillcolor = _sldFillColor;
                    // A disabled control keeps the flat colour whatever the mouse state.
                    if (Enabled)
                    {
                        // Pressed shades each channel to 80% and hover to 90%.
                        if (mButtonState == State.Pressed || mButtonState == State.Hover)
                        {
                            if (mButtonState == State.Pressed)
                            {
                                _fillcolor = GetSimilarColor(_sldFillColor, 0.8);
                            }
                            else
                            {
                                _fillcolor = GetSimilarColor(_sldFillColor, 0.9);
                            }
                        }
                    }

                    // The fill rectangle is inset by wid on every side, e.g. a 100x30 control with
                    // a 2-pixel border fills a 96x26 rectangle at (2,2).
                    using (var path = GraphicsPathHelper.CreatePath(new Rectangle(ClientRectangle.X + wid, ClientRectangle.Y + wid,
                        ClientRectangle.Width - wid * 2, ClientRectangle.Height - wid * 2), _radius, RoundStyle.All, _drawborder))
                    {
                        using (var _b = new SolidBrush(_fillcolor))
                        {
                            e.Graphics.FillPath(_b, path);
                        }
                    }
                }
                else
                {
                    //未选中状态
                    Color _fillcolor = _fillColor;
                    // Same shading rules as the selected branch, applied to FillColor.
                    if (Enabled)
                    {
                        if (mButtonState == State.Pressed || mButtonState == State.Hover)
                        {
                            if (mButtonState == State.Pressed)
                            {
                                _fillcolor = GetSimilarColor(_fillColor, 0.8);
                            }
                            else
                            {
                                _fillcolor = GetSimilarColor(_fillColor, 0.9);
                            }
                        }
                    }

                    using (var path = GraphicsPathHelper.CreatePath(new Rectangle(ClientRectangle.X + wid, ClientRectangle.Y + wid,
                        ClientRectangle.Width - wid * 2, ClientRectangle.Height - wid * 2), _radius, RoundStyle.All, _drawborder))
                    {
                        using (var _b = new SolidBrush(_fillcolor))
                        {
                            e.Graphics.FillPath(_b, path);
                        }
                    }
                }

                // The border uses the same inset rectangle as the fill and is drawn afterwards, so
                // it lies over the fill edge; the pen is centred on the path, so half its width
                // falls into the inset margin.
                if (_drawborder)
                {
                    using (var path1 = GraphicsPathHelper.CreatePath(new Rectangle(ClientRectangle.X + wid, ClientRectangle.Y + wid,
                        ClientRectangle.Width - wid * 2, ClientRectangle.Height - wid * 2), _radius, RoundStyle.All, false))
                    {
                        using (var _p = new Pen(_borderColor, _borderWidth))
                        {
                            e.Graphics.DrawPath(_p, path1);
                        }
                    }
                }

                // Text that is empty or only whitespace draws nothing.
                if (!string.IsNullOrWhiteSpace(_btnText))
                {
                    //文本
                    SizeF _textSize = e.Graphics.MeasureString(_btnText, Font);
                    Color _textcolor = ForeColor;
                    // Disabled text uses a fixed grey in place of ForeColor.
                    if (!Enabled)
                        _textcolor = Color.FromArgb(165, 172, 181);
                    using (var _b = new SolidBrush(_textcolor))
                    {
                        // The text is centred on the whole control, not on the inset rectangle,
                        // e.g. a 60x15 measured string on a 100x30 control starts at (20, 7.5).
                        e.Graphics.DrawString(_btnText, Font, _b,
                            (Width - _textSize.Width) / 2,
                            (Height - _textSize.Height) / 2);
                    }
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}
