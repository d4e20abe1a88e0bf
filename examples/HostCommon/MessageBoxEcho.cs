using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SYMERIX.Examples
{
    /// <summary>
    /// Does a user's part for the message boxes an add-in shows: prints each one and presses a button,
    /// the next of Answers (a button's text) or else the first, on whichever thread shows it. Other windows
    /// go to DialogEcho.
    /// </summary>
    public static class MessageBoxEcho
    {
        public static readonly Queue<string> Answers = new Queue<string>();
        static readonly HashSet<Form> _seen = new HashSet<Form>();
        static System.Threading.Timer _timer;

        public static void Start()
        {
            _timer = new System.Threading.Timer(_ => Poll(), null, 100, 100);
        }

        static void Poll()
        {
            Form[] forms;
            try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return; }
            foreach (Form form in forms)
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (!form.Visible || _seen.Contains(form)) continue;
                if (text == null)
                {
                    if (DialogEcho.Answer(form)) _seen.Add(form);
                    continue;
                }
                _seen.Add(form);
                Button[] buttons = form.Controls.OfType<Button>().ToArray();
                string answer = null;
                lock (Answers) { if (Answers.Count > 0) answer = Answers.Dequeue(); }
                Button press = buttons.FirstOrDefault(b => b.Text == answer) ?? buttons.FirstOrDefault();
                Console.WriteLine("[message] {0}: {1} [{2}] -> {3}", form.Text, ((string)text.GetValue(form)).Replace("\n", " "),
                    string.Join("/", buttons.Select(b => b.Text)), press == null ? "" : press.Text);
                form.BeginInvoke((MethodInvoker)(() => { if (press != null) press.PerformClick(); else form.Close(); }));
            }
        }
    }
}
