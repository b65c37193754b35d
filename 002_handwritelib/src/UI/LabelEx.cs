/*
 * A Label subclass that carries one extra free-form string, UserProperty, alongside its text; the
 * parameterless constructor also makes the background transparent.
 */
using System.Windows.Forms;

namespace handwritelib.UI
{
    public partial class LabelEx : Label
    {
        private string _userProperty = "";

        public LabelEx()
        {
            InitializeComponent();
            this.BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves BackColor at the Label default, so
        /// labels created through a container are not transparent.
        /// </summary>
        public LabelEx(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// 用户属性
        /// </summary>
        public string UserProperty
        {
            get { return _userProperty; }
            set { _userProperty = value; }
        }
    }
}
