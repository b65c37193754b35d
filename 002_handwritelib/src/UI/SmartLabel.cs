/*
 * Draws a Label-derived control entirely by itself: a rounded, optionally bordered background
 * whose fill follows mouse state, selection and the enabled state, the main text with an optional
 * second line below it, up to four small corner texts, and an optional round close badge floating
 * over the top-right corner. Nearly every property setter stores its value and calls Invalidate,
 * so all appearance flows through OnPaint. OnPaint picks colours from ControlState, Enabled and
 * the disable-style settings, asks CalculateRect for the text boxes, RenderBackgroundInternal for
 * border and fill, and GetTextFormatFlags for each TextRenderer call. The mouse overrides move
 * ControlState between Normal, Hover and Pressed. The close badge lives in a borderless ToolStrip
 * drop-down that OnCreateControl builds; OnPaint and Resize reposition it through ShowCloseX, and
 * clicking it raises OnCloseClickEventHandler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace handwritelib.UI
{
    /// <summary>
    /// Paints its own background and text instead of using Label's drawing, while still reading
    /// Text, Font, ForeColor, TextAlign, RightToLeft and Enabled from the base Label.
    /// </summary>
    public class SmartLabel : System.Windows.Forms.Label
    {
        public SmartLabel()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer makes OnPaint draw
            // everything into a buffer without a separate background erase, which avoids flicker.
            // ResizeRedraw repaints the whole control on every size change, which the layout needs
            // because every rectangle is derived from Width and Height.
            // SupportsTransparentBackColor permits the Transparent BackColor that OnPaint assigns.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Hides Control.Visible so that hiding the label also closes the close-badge drop-down,
        /// which is a separate window and would otherwise stay on screen. Because this is a new
        /// member and not an override, setting Visible through a Control reference bypasses it.
        /// </summary>
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                if (value == false && dropDown != null)
                {
                    dropDown.Close();
                }
            }
        }

        /// <summary>
        /// When true, OnPaint draws only the main text, in a box inset 4 px on the left and 12 px
        /// at the top with wrapping allowed, and skips the second line and all corner texts.
        /// </summary>
        private bool _txtFullCover;//单文本顶格铺满
        [Category("Others"), DefaultValue(false), Description("单文本顶格铺满")]
        public bool TxtFullCover
        {
            set
            {
                _txtFullCover = value;
                this.Invalidate();
            }
            get{return _txtFullCover;}
        }
        /// <summary>
        /// In the single-line layout a true value moves the main text box down by 4 px;
        /// CalculateRect is the only place that reads it.
        /// </summary>
        private bool _isMessage;//是否是消息显示框
        [Category("Others"), DefaultValue(false), Description("是否是消息显示框")]
        public bool IsMessage
        {
            set
            {
                _isMessage = value;
                this.Invalidate();
            }
            get { return _isMessage; }
        }
        /// <summary>
        /// Normal-state fill, and the base from which GetColor derives the hover and pressed fills.
        /// </summary>
        private Color _baseColor = Color.FromArgb(51, 161, 224);
        [Category("Others"), DefaultValue(typeof(Color), "51, 161, 224")]
        public Color BaseColor
        {
            get
            {
                return _baseColor;
            }
            set
            {
                _baseColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// When true, a disabled control is painted with the three Disable colours; when false, a
        /// disabled control looks like an enabled one in its normal state.
        /// </summary>
        [Browsable(true), Category("Disable"), DefaultValue(false),Description("是否开启禁用状态样式设置")]
        public bool DisableStyle
        {
            get
            {
                return _disableStyle;
            }
            set
            {
                _disableStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Matters only while Selected is true and DrawBorder is on; the border then uses
        /// SelectedBorderColor in place of the state border colour.
        /// </summary>
        [Browsable(true), Category("Disable"), DefaultValue(false), Description("是否开启选中状态边框颜色设置")]
        public bool ShowSelectedBorderColor
        {
            get
            {
                return _showSelectedBorderColor;
            }
            set
            {
                _showSelectedBorderColor = value;
                this.Invalidate();
            }
        }
        [Category("Disable"), DefaultValue(typeof(Color), "51, 161, 224"), Description("选中状态边框颜色")]
        public Color SelectedBorderColor
        {
            get
            {
                return _selectedBorderColor;
            }
            set
            {
                _selectedBorderColor = value;
                this.Invalidate();
            }
        }

         /// <summary>
         /// Replaces BorderWidth with a fixed 3 px pen, which also widens the inset of the fill
         /// area to 3 px on each side.
         /// </summary>
         [Browsable(true), Category("Disable"), DefaultValue(false), Description("边框是否加粗")]
        public bool IsBorderBold
        {
            get
            {
                return _isBorderBold;
            }
            set
            {
                _isBorderBold = value;
                this.Invalidate();
            }
        }
         [Category("Disable"), DefaultValue(typeof(Color), "175,175,175"),Description("禁用状态边框样式")]
         public Color DisableBorderColor
         {
             get
             {
                 return _disableBorderColor;
             }
             set
             {
                 _disableBorderColor = value;
                 this.Invalidate();
             }
         }

         /// <summary>
         /// Fill used while disabled with DisableStyle on, unless Selected is true, in which case
         /// SelectedColor still fills the background.
         /// </summary>
         [Category("Disable"), DefaultValue(typeof(Color), "0, 0, 0"), Description("禁用状态背景样式")]
         public Color DisableBackgroundColor
         {
             get
             {
                 return _disableBackgroundColor;
             }
             set
             {
                 _disableBackgroundColor = value;
                 this.Invalidate();
             }
         }

         /// <summary>
         /// Used for the main text while disabled with DisableStyle on, and it then also replaces
         /// the colours of the second line and of all four corner texts.
         /// </summary>
         [Category("Disable"), DefaultValue(typeof(Color), "175,175,175"), Description("禁用状态前景样式")]
         public Color DisableForeColor
         {
             get
             {
                 return _disableForeColor;
             }
             set
             {
                 _disableForeColor = value;
                 this.Invalidate();
             }
         }

        /// <summary>
        /// Shared by the top-left, top-right and bottom-left corner texts.
        /// </summary>
        [Category("Others"), Description("四个角字体")]
        public Font CornerFont
        {
            get
            {
                return _cornerFont;
            }
            set
            {
                _cornerFont = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Used only for the bottom-right corner text.
        /// </summary>
        [Category("Others"), Description("右下角字体")]
        public Font BottomRightFont
        {
            get
            {
                return _bottomRightFont;
            }
            set
            {
                _bottomRightFont = value;
                this.Invalidate();
            }
        }

        [Category("Others"), Description("第二行文本字体")]
        public Font NextLineFont
        {
            get
            {
                return _nextLineFont;
            }
            set
            {
                _nextLineFont = value;
                this.Invalidate();
            }
        }


        /// <summary>
        /// Any non-empty value switches CalculateRect and OnPaint to a two-line layout: Text fills
        /// the upper half aligned to its bottom, this text fills the lower half aligned to its top,
        /// and TextAlign is not applied to either line.
        /// </summary>
        [Category("Others"), DefaultValue(true), Description("第二行文本")]
        public string NextLineTxt
        {
            set
            {
                _nextLineTxt = value;
                this.Invalidate();
            }
            get { return _nextLineTxt; }
        }

        /// <summary>
        /// Replaced by the disabled text colour while the control is disabled with DisableStyle on.
        /// </summary>
        [Category("Others"), DefaultValue(typeof(Color), "255, 255, 255")]
        public Color NextLineTxtColor
        {
            get
            {
                return _nextLineColor;
            }
            set
            {
                _nextLineColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Values below 12 are raised to 12, so assigning 8 stores 12.
        /// </summary>
        [Category("Others"), DefaultValue(18)]
        public int ImageWidth
        {
            get
            {
                return _imageWidth;
            }
            set
            {
                if (value != _imageWidth)
                {
                    _imageWidth = value < 12 ? 12 : value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// While true, the background fill uses SelectedColor in place of the state colour, even
        /// when disabled, and the border may switch to SelectedBorderColor; the setter repaints
        /// only on an actual change.
        /// </summary>
        private bool _isSelected = false;
        [Category("Others"), DefaultValue(false), Description("是否选中")]
        public bool Selected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Others"), DefaultValue(typeof(Color), "51, 161, 224"), Description("按钮选中状态颜色")]
        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                _selectedColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Fill painted while the pointer is over the control and Hover is true; it takes
        /// precedence over SelectedColor.
        /// </summary>
        [Category("Others"), DefaultValue(typeof(Color), "51, 161, 224"), Description("鼠标悬停按钮颜色")]
        public Color HoverColor
        {
            get
            {
                return _hoverColor;
            }
            set
            {
                _hoverColor = value;
                this.Invalidate();
            }
        }



        /// <summary>
        /// Each instance gets its own bold 13-point fonts for the corners, the bottom-right text
        /// and the second line, as three separate objects.
        /// </summary>
        private Font _cornerFont = new Font(new FontFamily("宋体"), 13F, FontStyle.Bold);//四个角字体
        private Font _bottomRightFont = new Font(new FontFamily("宋体"), 13F, FontStyle.Bold);//右下角字体
        private Font _nextLineFont = new Font(new FontFamily("宋体"), 13F, FontStyle.Bold);//第二行文本字体
        private Color _nextLineColor = Color.White;//第二行文本
        private string _nextLineTxt = "";//第二行文本
        /// <summary>
        /// Must already be true when the control is created for the badge to exist, because
        /// OnCreateControl is where the drop-down is built; afterwards this flag decides whether
        /// OnPaint and ShowCloseX show it.
        /// </summary>
        private bool _showCloseIcon = false;//是否启用关闭按钮
        [Category("Others"), DefaultValue(false), Description("显示关闭按钮")]
        public bool ShowCloseIcon
        {
            get
            {
                return _showCloseIcon;
            }
            set
            {
                if (_showCloseIcon != value)
                {
                    _showCloseIcon = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Hover and selection start with the same fill colour, so both states look alike until one
        /// of the properties is changed.
        /// </summary>
        private Color _hoverColor = Color.FromArgb(254, 245, 230);
        private Color _selectedColor = Color.FromArgb(254, 245, 230);
        private int _imageWidth = 30;
        private string _toprightText = "";
        [Category("Others"), DefaultValue(typeof(Color), "77,147,209"), Description("右上角文本颜色")]
        public Color TopRightTxtColor
        {
            get
            {
                return _toprightColor;
            }
            set
            {
                _toprightColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Corner texts are drawn only when non-empty; the equality check avoids a repaint when the
        /// same string is assigned again.
        /// </summary>
        [Category("Others"), DefaultValue(""), Description("右上角文本内容")]
        public string TopRightText
        {
            get
            {
                return _toprightText;
            }
            set
            {
                if (_toprightText != value)
                {
                    _toprightText = value;
                    this.Invalidate();
                }
            }
        }
        private string _topleftText = "";
        [Category("Others"), DefaultValue(typeof(Color), "77,147,209"), Description("左上角文本颜色")]
        public Color TopLeftTxtColor
        {
            get
            {
                return _topleftColor;
            }
            set
            {
                _topleftColor = value;
                this.Invalidate();
            }
        }
        [Category("Others"), DefaultValue(""), Description("左上角文本内容")]
        public string TopLeftText
        {
            get
            {
                return _topleftText;
            }
            set
            {
                if (_topleftText != value)
                {
                    _topleftText = value;
                    this.Invalidate();
                }
            }
        }
        private string _bottomrightText = "";
        [Category("Others"), DefaultValue(typeof(Color), "77,147,209"), Description("左下角文本颜色")]
        public Color BottomLeftTxtColor
        {
            get
            {
                return _bottomleftColor;
            }
            set
            {
                _bottomleftColor = value;
                this.Invalidate();
            }
        }
        [Category("Others"), DefaultValue(""), Description("左下角文本内容")]
        public string BottomLeftText
        {
            get
            {
                return _bottomleftText;
            }
            set
            {
                if (_bottomleftText != value)
                {
                    _bottomleftText = value;
                    this.Invalidate();
                }
            }
        }
        private string _bottomleftText = "";
        [Category("Others"), DefaultValue(typeof(Color), "77,147,209"), Description("右下角文本颜色")]
        public Color BottomRightTxtColor
        {
            get
            {
                return _bottomrightColor;
            }
            set
            {
                _bottomrightColor = value;
                this.Invalidate();
            }
        }
        [Category("Others"), DefaultValue(""), Description("右下角文本内容")]
        public string BottomRightText
        {
            get
            {
                return _bottomrightText;
            }
            set
            {
                if (_bottomrightText != value)
                {
                    _bottomrightText = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Turning this off keeps OnMouseEnter from entering the Hover state and keeps the fill off
        /// HoverColor.
        /// </summary>
        [Category("Others"), DefaultValue(true), Description("是否启用鼠标悬停")]
        public bool Hover
        {
            get
            {
                return _enableHover;
            }
            set
            {
                if (_enableHover != value)
                {
                    _enableHover = value;
                    this.Invalidate();
                }
            }
        }
        private bool _enableHover = true;//default to be true
        private Color _toprightColor = Color.FromArgb(77, 147, 209);
        private Color _topleftColor = Color.FromArgb(77, 147, 209);
        private Color _bottomrightColor = Color.FromArgb(77, 147, 209);
        private Color _bottomleftColor = Color.FromArgb(77, 147, 209);
        /// <summary>
        /// When false, no border is drawn and the fill covers the whole client rectangle with no
        /// inset.
        /// </summary>
        [Category("Others"), DefaultValue(true), Description("边框")]
        public bool DrawBorder
        {
            get
            {
                return _drawBorder;
            }
            set
            {
                _drawBorder = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Sets both the pen width and how far the fill area is inset on each side; ignored while
        /// IsBorderBold is true.
        /// </summary>
        [Category("Others"), DefaultValue(1), Description("边框宽度")]
        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                _borderWidth = value;
                this.Invalidate();
            }
        }
        [Category("Others"), DefaultValue(typeof(Color), "51, 161, 224"), Description("边框颜色")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                this.Invalidate();
            }
        }

        bool _drawBorder = true;
        int _borderWidth = 1;//边框宽度
        Color _borderColor = Color.FromArgb(51, 161, 224);
        RoundStyle _roundStyle = RoundStyle.All;
        /// <summary>
        /// Passed to GraphicsPathHelper.CreatePath to choose the rounding of the border and fill
        /// paths.
        /// </summary>
        [Category("Others"), DefaultValue(typeof(RoundStyle), "1")]
        public RoundStyle RoundStyle
        {
            get
            {
                return _roundStyle;
            }
            set
            {
                if (_roundStyle != value)
                {
                    _roundStyle = value;
                    this.Invalidate();
                }
            }
        }
        int _radius = 8;
        /// <summary>
        /// Values below 4 are raised to 4, so assigning 2 stores 4; the value is passed as the
        /// rounding width to CreatePath for border and fill.
        /// </summary>
        [Category("Others"), DefaultValue(8)]
        public int CornerRadius
        {
            get
            {
                return _radius;
            }
            set
            {
                if (_radius != value)
                {
                    _radius = value < 4 ? 4 : value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Both stay null unless ShowCloseIcon was true when the control was created; ShowCloseX
        /// checks both for null, and the Visible setter and ClickCloseXEvent check dropDown before
        /// using it.
        /// </summary>
        private ToolStripCloseXHost _closeXHost;
        private ToolStripNoBorderDropDown dropDown;

        /// <summary>
        /// Handlers must be attached before the control is created, because OnCreateControl wires
        /// the badge click only when this event already has a subscriber at that moment.
        /// </summary>
        public event EventHandler OnCloseClickEventHandler;//关闭按钮点击事件

        private Color _foreColor = Color.Black;

        /// <summary>
        /// 禁用状态下样式设置
        /// </summary>
        private Color _disableBorderColor = Color.FromArgb(175, 175, 175);
        private Color _disableBackgroundColor = Color.Transparent;
        private Color _disableForeColor = Color.FromArgb(175, 175, 175);
        private Color _selectedBorderColor = Color.FromArgb(51, 161, 224);
        private bool _disableStyle = false;
        private bool _showSelectedBorderColor = false;
        private bool _isBorderBold = false;

        private bool _FontAutoAdaption = true;
        [Description("GridViewFrmBase窗体下使用统一配置大小字体自适应")]
        public bool FontAutoAdaption
        {
            get { return _FontAutoAdaption; }
            set { _FontAutoAdaption = value; }
        }

        /// <summary>
        /// Mouse-driven visual state read by OnPaint; any value other than Hover or Pressed,
        /// including its initial default, gets the normal colours.
        /// </summary>
        private ControlState _controlState;

        /// <summary>
        /// The setter repaints only when the state really changes, so repeated mouse events with
        /// the same state cost nothing.
        /// </summary>
        internal ControlState ControlState
        {
            get { return _controlState; }
            set
            {
                if (_controlState != value)
                {
                    _controlState = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Enters Hover only when hovering is enabled; otherwise the state stays as it was.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (_enableHover)
            {
                ControlState = ControlState.Hover;
            }

        }

        /// <summary>
        /// Always returns to Normal, which also ends a Pressed state if the pointer leaves while
        /// the button is held.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ControlState = ControlState.Normal;
        }

        /// <summary>
        /// Reacts only to a single left click; a double click, where Clicks is 2, leaves the state
        /// unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                if (this.ClientRectangle.Contains(e.Location))
                {
                    if (_enableHover)
                    {
                        this.ControlState = ControlState.Hover;
                    }
                }
                else
                {
                    this.ControlState = ControlState.Pressed;
                }
            }
        }

        /// <summary>
        /// Releasing a single left click resets the state to Normal even while the pointer is still
        /// over the control; the hover look returns on the next MouseEnter.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                this.ControlState = ControlState.Normal;
            }
        }


        /// <summary>
        /// Side length of the square that CalculateRect starts its layout from; subclasses can
        /// override it to change the single-line offsets.
        /// </summary>
        protected virtual int CheckRectWidth
        {
            get { return 12; }
        }


        /// <summary>
        /// Produces two boxes from the control size: textRect for the main Text and circleRect,
        /// which the two-line layout reuses as the box for the second line. The alignment used here
        /// is fixed to MiddleCenter, independent of TextAlign, which OnPaint applies separately
        /// when drawing.
        /// </summary>
        private void CalculateRect(out Rectangle circleRect, out Rectangle textRect)
        {
            var alignment = ContentAlignment.MiddleCenter;

            circleRect = new Rectangle(0, 0, CheckRectWidth, CheckRectWidth);
            textRect = Rectangle.Empty;

            // Each ContentAlignment value is a single bit, so HasFlag against the left or right
            // set tests whether the alignment is one of those three values.
            var isLeft = LeftAlignment.HasFlag(alignment);
            var isRight = RightAlignment.HasFlag(alignment);

            //LeftToRight Layout
            var isRTL = this.RightToLeft == RightToLeft.Yes;

            // In right-to-left mode the sides swap, so a right alignment is laid out like a left
            // one and the other way round.
            if ((isLeft && !isRTL) || (isRight && isRTL))
            {
                //Draw Check Cicle
                switch (alignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopRight:
                        circleRect.Y = 2;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleRight:
                        circleRect.Y = (this.Height - CheckRectWidth) / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomRight:
                        circleRect.Y = this.Height - CheckRectWidth - 2;
                        break;
                }
                circleRect.X = 1;

                //Calculate Text Rect
                textRect = new Rectangle()
                {
                    X = circleRect.Right + 2,
                    Y = 0,
                    Width = this.Width - circleRect.Right - 4,
                    Height = this.Height
                };
            }
            else if ((isRight && !isRTL) || (isLeft && isRTL))
            {
                //Draw Check Cicle
                switch (alignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopRight:
                        circleRect.Y = 2;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleRight:
                        circleRect.Y = (this.Height - CheckRectWidth) / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomRight:
                        circleRect.Y = this.Height - CheckRectWidth - 2;
                        break;
                }
                circleRect.X = this.Width - CheckRectWidth - 1;

                //Calculate Text Rect
                textRect = new Rectangle()
                {
                    X = 2,
                    Y = 0,
                    Width = this.Width - CheckRectWidth - 6,
                    Height = this.Height
                };
            }
            else
            {
                switch (alignment)
                {
                    case ContentAlignment.TopCenter:
                        circleRect.Y = 2;
                        textRect.Y = circleRect.Bottom + 2;
                        textRect.Height = this.Height - CheckRectWidth - 6;
                        circleRect.X = (this.Width - CheckRectWidth) / 2;
                        break;
                    case ContentAlignment.MiddleCenter:
                        //多行文本高度计算
                        if (!string.IsNullOrEmpty(_nextLineTxt))
                        {
                            // Splits the height into equal halves, with a 1 px margin at top and
                            // bottom when the height is even. Height 40: textRect.Y = 1 and Height
                            // = 19, circleRect.Y = 20 and Height = 19, ending at 39. Height 41:
                            // textRect.Y = 0 and Height = 20, circleRect.Y = 21 and Height = 20,
                            // ending at 41.
                            textRect.Y = this.Height % 2 == 0 ? 1 : 0; ;
                            textRect.Height = this.Height % 2 == 0 ? (this.Height - 2) / 2 : (this.Height - 1) / 2;
                            circleRect.Y = textRect.Height + 1;
                            circleRect.Height = this.Height - circleRect.Y - (this.Height % 2 == 0 ? 1 : 0);
                            // circleRect keeps 2 px free on each side, the same horizontal extent
                            // as textRect, so both lines centre on the same axis.
                            circleRect.X = 2;
                            circleRect.Width = this.Width - 4;
                        }
                        else
                        {
                            // The main text box covers the full height and starts at Y = 4 for a
                            // message box, otherwise at 0.
                            circleRect.Y = (this.Height - CheckRectWidth) / 2;
                            if (_isMessage)
                            {
                                textRect.Y = 4;
                            }
                            else
                            {
                                textRect.Y = 0;
                            }
                            textRect.Height = this.Height;
                            circleRect.X = (this.Width - CheckRectWidth) / 2;
                        }
                        break;
                    case ContentAlignment.BottomCenter:
                        circleRect.Y = this.Height - CheckRectWidth - 2;
                        textRect.Y = 0;
                        textRect.Height = this.Height - CheckRectWidth - 6;
                        circleRect.X = (this.Width - CheckRectWidth) / 2;
                        break;
                }
                // Every centre case keeps a 2 px margin on each side: a width of 100 gives
                // textRect.X = 2 and Width = 96.
                textRect.X = 2;
                textRect.Width = this.Width - 4;
            }
        }


        /// <summary>
        /// Paints in a fixed order, background and border first, then the text layers, then the
        /// close badge, so text always sits on top of the fill.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Forces a transparent BackColor on every paint, replacing any BackColor set from
            // outside, so the parent shows through outside the rounded fill.
            this.BackColor = Color.Transparent;
            Graphics g = e.Graphics;
            Rectangle circleRect;
            Rectangle textRect;
            this.CalculateRect(out circleRect, out textRect);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Color backgroundColor;
            Color borderColor;
            Color textColor;

            // isHover is true only in the Hover state with Hover enabled; it makes
            // RenderBackgroundInternal fill with HoverColor in place of backgroundColor.
            var isHover = false;
            if (this.Enabled)
            {
                switch (ControlState)
                {
                    case ControlState.Hover:
                        // GetColor shifts each channel of BaseColor and clamps it to 0–255. With
                        // the default BaseColor (51, 161, 224), hover gives (16, 137, 194) and
                        // pressed gives (16, 137, 215); alpha stays unchanged.
                        backgroundColor = GetColor(BaseColor, 0, -35, -24, -30);
                        borderColor = BorderColor;
                        textColor = ForeColor;
                        if (Hover)
                        {
                            isHover = true;
                        }
                        break;
                    case ControlState.Pressed:
                        backgroundColor = GetColor(BaseColor, 0, -35, -24, -9);
                        borderColor = BorderColor;
                        textColor = ForeColor;
                        break;
                    default:
                        backgroundColor = BaseColor;
                        borderColor = BorderColor;
                        textColor = ForeColor;
                        break;
                }
            }
            else
            {
                // Disabled colours apply only with DisableStyle; otherwise a disabled control uses
                // the normal-state colours.
                if (_disableStyle)
                {
                    backgroundColor = DisableBackgroundColor;
                    borderColor = DisableBorderColor;
                    textColor = DisableForeColor;
                }
                else
                {
                    backgroundColor = BaseColor;
                    borderColor = BorderColor;
                    textColor = ForeColor;
                }
            }
            // Receives the whole client rectangle; RenderBackgroundInternal insets it for the
            // border itself.
            RenderBackgroundInternal(g, this.ClientRectangle,
                        backgroundColor, _roundStyle,
                        _radius, borderColor, 0.35F, isHover);
            //Check
            bool disableStyleFlg = !Enabled && _disableStyle;
            // For a 100×40 control the text box becomes (4, 12, 96, 28), wrapping is allowed, and
            // TextAlign decides placement inside it.
            if (_txtFullCover)
            {
                //Text
                Rectangle newRect = this.ClientRectangle;
                newRect.X += 4;
                newRect.Y += 12;
                newRect.Width -= 4;
                newRect.Height -= 12;
                TextRenderer.DrawText(g, this.Text, Font, newRect, textColor,
                 GetTextFormatFlags(this.TextAlign, this.RightToLeft == RightToLeft.Yes));
            }
            else
            {
                // Text is drawn bottom-centred in the upper box and the second line top-centred in
                // the lower box, so the two lines meet at the middle.
                if (!string.IsNullOrEmpty(_nextLineTxt))
                {
                    //Text
                    TextRenderer.DrawText(g, this.Text, Font, textRect,
                        textColor, GetTextFormatFlags(ContentAlignment.BottomCenter,
                            this.RightToLeft == RightToLeft.Yes));

                    TextRenderer.DrawText(g, _nextLineTxt, _nextLineFont, circleRect,
                        disableStyleFlg ? textColor : _nextLineColor,
                        GetTextFormatFlags(ContentAlignment.TopCenter,
                            this.RightToLeft == RightToLeft.Yes));
                }
                else
                {
                    //Text
                    TextRenderer.DrawText(g, this.Text, Font, textRect,
                        textColor, GetTextFormatFlags(this.TextAlign,
                            this.RightToLeft == RightToLeft.Yes));
                }

                // All four corner texts share one box, the client area shortened by 5 px at the
                // top, 5 px at the bottom and 5 px on the right, and their alignment flags push
                // each text into its corner. For 100×40 the box is (0, 5, 95, 30).
                Rectangle rectRight = this.ClientRectangle;
                //垂直
                rectRight.Height -= 10;
                rectRight.Y += 5;
                rectRight.Width -= 5;
                //右上角
                if (!string.IsNullOrEmpty(_toprightText))
                {
                    TextRenderer.DrawText(g, TopRightText, _cornerFont, rectRight,
                        disableStyleFlg ? textColor : _toprightColor,
                        GetTextFormatFlags(ContentAlignment.TopRight,
                            this.RightToLeft == RightToLeft.Yes));
                }
                //左上角
                if (!string.IsNullOrEmpty(_topleftText))
                {
                    TextRenderer.DrawText(g, TopLeftText, _cornerFont, rectRight,
                        disableStyleFlg ? textColor : _topleftColor,
                        GetTextFormatFlags(ContentAlignment.TopLeft,
                            this.RightToLeft == RightToLeft.Yes));
                }

                //右下角
                if (!string.IsNullOrEmpty(_bottomrightText))
                {
                    TextRenderer.DrawText(g, BottomRightText, _bottomRightFont, rectRight,
                        disableStyleFlg ? textColor : _bottomrightColor,
                        GetTextFormatFlags(ContentAlignment.BottomRight,
                            this.RightToLeft == RightToLeft.Yes));
                }

                //左下角
                if (!string.IsNullOrEmpty(_bottomleftText))
                {
                    // Bottom-left uses the corner font; only the bottom-right text has its own
                    // font.
                    TextRenderer.DrawText(g, BottomLeftText, _cornerFont, rectRight,
                        disableStyleFlg ? textColor : _bottomleftColor,
                        GetTextFormatFlags(ContentAlignment.BottomLeft,
                            this.RightToLeft == RightToLeft.Yes));
                }
            }

            //关闭按钮
            if (ShowCloseIcon)
            {
                // Runs on every paint, so the badge is shown again after anything that repaints
                // the label; ShowCloseX does nothing until the drop-down exists.
                ShowCloseX(null, null);
            }
        }

        /// <summary>
        /// Adds signed offsets to each ARGB channel and clamps each sum to 0–255; a channel of 20
        /// with offset -35 gives 0, and 250 with +10 gives 255.
        /// </summary>
        private Color GetColor(Color colorBase, int a, int r, int g, int b)
        {
            int a1 = colorBase.A;
            int r1 = colorBase.R;
            int g1 = colorBase.G;
            int b1 = colorBase.B;
            if (a + a1 > 255)
                a = 255;
            else
                a = Math.Max((a + a1), 0);
            if (r + r1 > 255)
                r = 255;
            else
                r = Math.Max((r + r1), 0);
            if (g + g1 > 255)
                g = 255;
            else
                g = Math.Max((g + g1), 0);
            if (b + b1 > 255)
                b = 255;
            else
                b = Math.Max((b + b1), 0);
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Insets the rectangle by the border width on every side, draws the border, then fills the
        /// same path, so the fill covers the inner half of the centred pen stroke. A 100×40 control
        /// with a 1 px border gives (1, 1, 98, 38), and with IsBorderBold (3 px) it gives (3, 3,
        /// 94, 34). Without a border the fill uses the rectangle unchanged.
        /// </summary>
        internal void RenderBackgroundInternal(Graphics g, Rectangle rect, Color backgroundColor, RoundStyle style, int roundWidth, Color borderColor, float basePosition, bool hover)
        {
            #region 边框绘制
            if (_drawBorder)//绘制边框
            {
                int borderWidth = _borderWidth;
                if (IsBorderBold)
                {
                    borderWidth = 3;
                }
                rect.X += borderWidth;
                rect.Y += borderWidth;
                rect.Height -= borderWidth * 2;
                rect.Width -= borderWidth * 2;
                System.Drawing.Color borderColorTmp = borderColor;
                // The selected border colour replaces the state colour, including the disabled
                // border colour, whenever Selected and ShowSelectedBorderColor are both true.
                if (Selected && ShowSelectedBorderColor)
                {
                    borderColorTmp = SelectedBorderColor;
                }
                using (Pen p = new Pen(borderColorTmp))
                {
                    p.Width = borderWidth;
                    using (var path = GraphicsPathHelper.CreatePath(rect, roundWidth, style, false))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }

            // Hover wins over selection, and either one replaces backgroundColor, so a selected
            // control never shows the state fill.
            if (Selected || hover)
            {
                using (SolidBrush sb = new SolidBrush(hover ? _hoverColor : SelectedColor))
                {
                    using (var path = GraphicsPathHelper.CreatePath(rect, roundWidth, style, false))
                    {
                        g.FillPath(sb, path);
                    }
                }
            }
            else
            {
                using (SolidBrush sb = new SolidBrush(backgroundColor))
                {
                    using (var path = GraphicsPathHelper.CreatePath(rect, roundWidth, style, false))
                    {
                        g.FillPath(sb, path);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds the TextRenderer flags for one text: SingleLine plus WordBreak normally, only
        /// WordBreak in full-cover mode so the text can wrap, then the right-to-left bits and the
        /// alignment bits are OR-ed in. BottomCenter without right-to-left gives SingleLine |
        /// WordBreak | Bottom | HorizontalCenter.
        /// </summary>
        private TextFormatFlags GetTextFormatFlags(ContentAlignment alignment, bool rightToleft)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.WordBreak;
            if (_txtFullCover)
            {
                flags = TextFormatFlags.WordBreak;
            }
            // Right and RightToLeft are added before the alignment bits below, whatever alignment
            // is requested.
            if (rightToleft)
            {
                flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            }
            switch (alignment)
            {
                case ContentAlignment.BottomCenter:
                    flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    flags |= TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Bottom | TextFormatFlags.Right;
                    break;
                case ContentAlignment.MiddleCenter:
                    flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleLeft:
                    flags |= TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    flags |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.TopCenter:
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopLeft:
                    // TextFormatFlags.Default is zero, so TopLeft adds nothing and keeps the
                    // default top-left placement.
                    flags |= TextFormatFlags.Default;
                    break;
                case ContentAlignment.TopRight:
                    flags |= TextFormatFlags.Right;
                    break;
            }
            return flags;
        }

        /// <summary>
        /// Shows the badge drop-down at a position given relative to this control: the left edge at
        /// Width minus half the badge width, the top half a badge height above the control, so the
        /// badge straddles the top-right corner. For a 100×40 control with a 24×24 LableExC that is
        /// (88, -12). The method also serves as the Resize handler, which explains its event
        /// signature; direct callers pass nulls.
        /// </summary>
        private void ShowCloseX(object sender, EventArgs e)
        {
            // All four conditions must hold, so a hidden control, or one created without
            // ShowCloseIcon, shows no badge.
            if (_closeXHost != null && ShowCloseIcon && this.Visible && dropDown != null)
            {
                dropDown.Show(this, this.Width - (_closeXHost.LableExC.Width / 2),
                    -(_closeXHost.LableExC.Height / 2));
            }
        }

        /// <summary>
        /// Builds the badge drop-down only if ShowCloseIcon is already true; the dropDown null
        /// check keeps a second call from building another.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if (ShowCloseIcon&&dropDown==null)
            {
                dropDown = new ToolStripNoBorderDropDown();
                dropDown.AutoSize = true;
                dropDown.LayoutStyle = ToolStripLayoutStyle.Table;
                // AutoClose false keeps the drop-down open when focus moves elsewhere; it is
                // closed from the Visible setter and from ClickCloseXEvent.
                dropDown.AutoClose = false;
                dropDown.DropShadowEnabled = false;
                dropDown.Margin = new Padding(0);
                dropDown.Padding = new Padding(0);

                // Showing the badge again on Resize keeps it at the top-right corner when the size
                // changes.
                this.Resize += new EventHandler(ShowCloseX);
                if (_closeXHost == null)
                {
                    // Badge size is 60 % of the smaller side, truncated: a 100×40 control gets
                    // (int)(40 × 0.6) = 24.
                    _closeXHost = new ToolStripCloseXHost((int)(Math.Min(this.Width, this.Height) * .6));
                    _closeXHost.LableExC.Paint += new PaintEventHandler(LableExC_Paint);
                }
                if (OnCloseClickEventHandler!=null)
                {
                    _closeXHost.OnClickClose +=
                        new EventHandler(ClickCloseXEvent);
                }
                dropDown.Items.Add(_closeXHost);
            }
        }

        /// <summary>
        /// Closes the drop-down before raising the event, then calls ShowCloseX, which reopens the
        /// badge unless a handler hid the control or cleared ShowCloseIcon.
        /// </summary>
        void ClickCloseXEvent(object sender, EventArgs e)
        {
            if (dropDown != null)
            {
                dropDown.Close();
            }

            if (OnCloseClickEventHandler != null)
            {
                OnCloseClickEventHandler(this,e);
            }
            ShowCloseX(null, null);
        }

        /// <summary>
        /// Paints the badge itself: a rounded path filled in a fixed colour with the host label's
        /// text in white on top.
        /// </summary>
        void LableExC_Paint(object sender, PaintEventArgs e)
        {
            LabelEx labelEx = sender as LabelEx;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Uses the badge width as the radius, which gives a round badge when it is square.
            GraphicsPath gp = GraphicsPathHelper.CreatePath(labelEx.ClientRectangle, labelEx.ClientRectangle.Width,
                RoundStyle.All, true);
            using (SolidBrush sb = new SolidBrush(Color.FromArgb(47, 187, 255)))
            {
                e.Graphics.FillPath(sb, gp);
            }
            using (SolidBrush sb = new SolidBrush(Color.White))
            {
                // A client rectangle always starts at (0, 0), so (Right - width) / 2 is the
                // centred offset; a 24 px badge and 10 px wide text give x = 7. GDI+ MeasureString
                // and DrawString are used here rather than TextRenderer.
                SizeF sizeF = e.Graphics.MeasureString(labelEx.Text, labelEx.Font);
                // Centres the text inside the badge and lifts it by 1 px.
                e.Graphics.DrawString(labelEx.Text, labelEx.Font, sb, new PointF((float)(labelEx.ClientRectangle.Right - sizeF.Width) / 2, (float)(labelEx.ClientRectangle.Bottom - sizeF.Height) / 2 - 1));
            }
        }

        #region Override people code

        /// <summary>
        /// Disposes the designer container when it exists, then lets Label release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private System.ComponentModel.IContainer components = null;



        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #endregion

        /// <summary>
        /// Bit sets of the three right and the three left alignments that CalculateRect tests with
        /// HasFlag.
        /// </summary>
        private static readonly ContentAlignment RightAlignment = ContentAlignment.MiddleRight |
                                                                  ContentAlignment.TopRight |
                                                                  ContentAlignment.BottomRight;

        private static readonly ContentAlignment LeftAlignment = ContentAlignment.MiddleLeft |
                                                                 ContentAlignment.TopLeft |
                                                                 ContentAlignment.BottomLeft;
    }
}
