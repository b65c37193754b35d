using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Enterprise.Tests.WCT3
{
    /// <summary>
    /// Answers the helper's windows while a call runs its modal loops: every 200 ms each visible form that has an
    /// answer (by type name) gets it once, any other is closed, so that no modal loop waits for a click; the names of
    /// the forms met are kept in order.
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 200 };
        readonly HashSet<Form> answered = new HashSet<Form>();
        public readonly List<string> Seen = new List<string>();

        public FormDriver(Dictionary<string, Action<Form>> answers)
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !answered.Contains(f)).ToList())
                {
                    Action<Form> answer;
                    answered.Add(form);
                    Seen.Add(form.GetType().Name);
                    if (answers.TryGetValue(form.GetType().Name, out answer))
                        answer(form);
                    else
                        form.Close();
                }
            };
            timer.Start();
        }

        public static void Type(Form form, string name, string text)
        {
            form.Controls.Find(name, true)[0].Text = text;
        }

        public static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true)[0]).PerformClick();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
