using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalviNo.Dinner.WCT3.Client.CallDialogs
{
    /// <summary>
    /// The plain layout the helper's dialogs share: a fixed dialog, rows of label and control, a row of buttons.
    /// </summary>
    static class DialogLayout
    {
        public static void Setup(Form form, string title, int width, int height)
        {
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ClientSize = new Size(width, height);
            form.Font = new Font("WenQuanYi Micro Hei", 9F);
        }

        public static T Row<T>(Form form, string label, T control, string name, int top) where T : Control
        {
            form.Controls.Add(new Label { Text = label, Location = new Point(20, top + 3), AutoSize = true });
            control.Name = name;
            control.Location = new Point(120, top);
            control.Width = form.ClientSize.Width - 140;
            form.Controls.Add(control);
            return control;
        }

        public static Button Button(Form form, string text, string name, int left, int top, EventHandler click)
        {
            Button button = new Button { Text = text, Name = name, Location = new Point(left, top), Size = new Size(100, 28) };
            button.Click += click;
            form.Controls.Add(button);
            return button;
        }

        public static Label Message(Form form, int top)
        {
            Label label = new Label { Name = "lblMessage", Location = new Point(20, top), Size = new Size(form.ClientSize.Width - 40, 36), ForeColor = Color.Red };
            form.Controls.Add(label);
            return label;
        }
    }
}
