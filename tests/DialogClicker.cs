using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VelreLia.Tests
{
    /// <summary>
    /// Answers the next message boxes shown, as a user would: each is handed to inspect, then the
    /// named button is clicked, or the window is closed for null.
    /// </summary>
    internal static class DialogClicker
    {
        public static void Click(Action<Form> inspect, params string[] buttons)
        {
            var queue = new Queue<string>(buttons);
            var answered = new HashSet<Form>();
            EventHandler onIdle = null;
            onIdle = (sender, e) =>
            {
                Form form = Application.OpenForms.OfType<MLMessageBox>().FirstOrDefault(f => f.Visible && !answered.Contains(f));
                if (form == null) return;
                answered.Add(form);
                if (inspect != null) inspect(form);
                string sButton = queue.Dequeue();
                if (sButton == null) form.Close();
                else ((Button)form.Controls[sButton]).PerformClick();
                if (queue.Count == 0) Application.Idle -= onIdle;
            };
            Application.Idle += onIdle;
        }
    }
}
