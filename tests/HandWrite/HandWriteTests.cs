using handwritelib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Enterprise.Tests.HandWrite
{
    /// <summary>
    /// The jobs of the handwritelib plug-in as the POS client calls them: Init, then handWrite over a
    /// form of the host; the modal dialog is driven through its own controls (needs an X display).
    /// </summary>
    public class HandWriteTests
    {
        private const string Settings = "{\"ProductName\":\"汇食客9\",\"FuncTitle\":\"手写菜\",\"StroksMode\":\"2\",\"IsShowPrice\":\"1\",\"IsShowQty\":\"1\",\"NumPriceAdd\":12.5,\"NumNum\":1,\"MaxLength\":\"10\"}";

        [Fact]
        public void InitWithGoodJsonSetsUpTheDialog()
        {
            Assert.Equal("", new MainLib().Init(Settings.Replace("\"StroksMode\":\"2\"", "\"StroksMode\":\"7\"")));
            string title = null;
            int padWidth = 0;
            HandWrite(dialog =>
            {
                title = dialog.Text;
                padWidth = Find(dialog, "pad").Width;
                Click(Find(dialog, "btnCancel"));
            });
            Assert.Equal("汇食客9 - 手写菜", title);
            Assert.Equal(300, padWidth);
        }

        [Fact]
        public void InitLogsUnderTheAppDirItIsGiven()
        {
            string dir = Path.Combine(Path.GetTempPath(), "handwrite" + Guid.NewGuid().ToString("N"));
            string json = "{\"AppDir\":" + JsonConvert.ToString(dir) + "}";
            Assert.Equal("", new MainLib().Init(json));
            Assert.Equal("", new MainLib().Init(json));
            Assert.Contains(json, File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "HandWriteLog")).Single()));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void InitWithBrokenJsonAnswersTheError()
        {
            Assert.Equal("json参数不能为空！", new MainLib().Init(""));
            Assert.Contains("ProductName", new MainLib().Init("{\"ProductName\":"));
        }

        [Fact]
        public void HandWriteBeforeInitAsksForInit()
        {
            typeof(MainLib).Assembly.GetType("handwritelib.SpContext")
                .GetField("_mcContext", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            JObject result = JObject.Parse(new MainLib().handWrite(null));
            Assert.Equal(0, (int)result["MsgCode"]);
            Assert.Equal("请先调用Init函数初始化类库！", (string)result["Message"]);
        }

        [Fact]
        public void WriteACharacterAndTakeTheCandidate()
        {
            Assert.Equal("", new MainLib().Init(Settings));
            JObject result = JObject.Parse(HandWrite(dialog =>
            {
                Control pad = Find(dialog, "pad");
                Stroke(pad, new Point(60, 150), new Point(240, 150));
                Stroke(pad, new Point(150, 50), new Point(150, 260));
                Control candidate = Enumerable.Range(0, 10).Select(i => Find(dialog, "candidate" + i)).First(c => c.Text == "十");
                Click(candidate);
                Click(Find(dialog, "btnOk"));
            }));
            Assert.Equal(1, (int)result["MsgCode"]);
            Assert.Equal("十", (string)result["Data"][0]["Content"]);
        }

        [Fact]
        public void PriceAndQuantityAreKeyedOnTheKeypad()
        {
            Assert.Equal("", new MainLib().Init(Settings));
            JObject result = JObject.Parse(HandWrite(dialog =>
            {
                Control keys = Find(dialog, "keyBoard");
                Func<string, Control> key = tag => keys.Controls.Cast<Control>().First(c => (string)c.Tag == tag);
                foreach (string tag in new[] { "8", ".", "5" })
                    Raise(key(tag), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Find(dialog, "txtQty").Focus();
                foreach (string tag in new[] { "3", "2", "{BACKSPACE}" })
                    Raise(key(tag), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Click(Find(dialog, "btnOk"));
            }));
            Assert.Equal(1, (int)result["MsgCode"]);
            Assert.Equal(8.5m, (decimal)result["Data"][0]["Price"]);
            Assert.Equal(3m, (decimal)result["Data"][0]["Qty"]);
        }

        [Fact]
        public void CancelAnswersNoContent()
        {
            Assert.Equal("", new MainLib().Init(Settings));
            JObject result = JObject.Parse(HandWrite(dialog =>
            {
                Stroke(Find(dialog, "pad"), new Point(40, 150), new Point(260, 150));
                Click(Find(dialog, "btnCancel"));
            }));
            Assert.True((int)result["MsgCode"] <= 0);
            Assert.Equal(JTokenType.Null, result["Data"].Type);
        }

        [Fact]
        public void ACandidatePastMaxLengthIsLeftOutAndNoParentFormStillShowsTheDialog()
        {
            Assert.Equal("", new MainLib().Init("{\"MaxLength\":\"2\",\"VchPrintMemo\":\"少辣\"}"));
            JObject result = JObject.Parse(HandWrite(dialog =>
            {
                Stroke(Find(dialog, "pad"), new Point(40, 150), new Point(260, 150));
                Click(Find(dialog, "candidate0"));
                Click(Find(dialog, "btnOk"));
            }, false));
            Assert.Equal("少辣", (string)result["Data"][0]["Content"]);
        }

        /// <summary>
        /// Calls handWrite over a shown host form (or none) on a UI thread of its own; drive gets the dialog
        /// once it is up and must close it.
        /// </summary>
        private static string HandWrite(Action<Form> drive, bool withHost = true)
        {
            string json = null;
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    using (Form host = withHost ? new Form() : null)
                    {
                        if (host != null)
                            host.Show();
                        EventHandler idle = null;
                        idle = (s, e) =>
                        {
                            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "FrmHandWrite" && f.Visible);
                            if (dialog == null)
                                return;
                            Application.Idle -= idle;
                            try
                            {
                                drive(dialog);
                            }
                            catch (Exception ex)
                            {
                                error = ex;
                                dialog.Close();
                            }
                        };
                        Application.Idle += idle;
                        json = new MainLib().handWrite(host);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(60000), "the dialog did not close");
            if (error != null)
                throw new Exception("driving the dialog failed", error);
            return json;
        }

        private static Control Find(Form dialog, string name)
        {
            return dialog.Controls.Find(name, true).Single();
        }

        private static void Stroke(Control pad, Point from, Point to)
        {
            Raise(pad, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            for (int i = 1; i <= 10; i++)
                Raise(pad, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, from.X + (to.X - from.X) * i / 10, from.Y + (to.Y - from.Y) * i / 10, 0));
            Raise(pad, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        private static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// Raises a mouse or click event on a control as the window system would.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }
    }
}
