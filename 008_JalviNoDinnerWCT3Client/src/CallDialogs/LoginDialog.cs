using System.Windows.Forms;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Utility;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// 微餐厅账号登录: signs in with the WCT3 account; OK once the cloud accepted it (MemberInfo holds the
    /// account), Retry to change the operating mode, Cancel.
    /// </summary>
    public class LoginDialog : Form
    {
        readonly TextBox phone, password;
        readonly Label message;

        public string PhoneNo { get; private set; }
        public string Password { get; private set; }
        public LoginInfo MemberInfo { get; private set; }

        public LoginDialog()
        {
            DialogLayout.Setup(this, "微餐厅3.0账号登录", 420, 200);
            phone = DialogLayout.Row(this, "手机号", new TextBox(), "txtPhone", 20);
            password = DialogLayout.Row(this, "密码", new TextBox { PasswordChar = '*' }, "txtPassword", 55);
            message = DialogLayout.Message(this, 95);
            AcceptButton = DialogLayout.Button(this, "登录", "btnLogin", 20, 150, (s, e) => Login());
            DialogLayout.Button(this, "切换运营模式", "btnMode", 150, 150, (s, e) => DialogResult = DialogResult.Retry);
            DialogLayout.Button(this, "取消", "btnCancel", 280, 150, (s, e) => DialogResult = DialogResult.Cancel);
        }

        void Login()
        {
            var result = APIUtil.Instance.UserLogin(phone.Text.Trim(), password.Text);
            if (result == null)
                message.Text = "服务器异常，登录失败!";
            else if (!result.State)
                message.Text = result.Msg;
            else
            {
                PhoneNo = phone.Text.Trim();
                Password = password.Text;
                MemberInfo = result.Data;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
