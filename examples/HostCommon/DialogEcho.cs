using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SYMERIX.Examples
{
    /// <summary>
    /// Does a user's part for the other dialogs an add-in opens, as MessageBoxEcho does for message boxes. A file or folder
    /// dialog takes the next of Answers as its path and is confirmed, or is cancelled ("cancel", or nothing queued). Any other
    /// modal window waits for an answer: "name=value;name=value" edits its controls (a check box takes true/false) and presses
    /// its accept button, "cancel" its cancel button. Mono draws these dialogs itself: MessageBoxEcho finds them among the open forms.
    /// </summary>
    public static class DialogEcho
    {
        public static readonly Queue<string> Answers = new Queue<string>();
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Answers a window MessageBoxEcho found, if it is a dialog that has its answer; false when it waits.</summary>
        internal static bool Answer(Form form)
        {
            if (!form.Modal) return false;
            FieldInfo owner = form.GetType().GetField("owner", Any);
            CommonDialog dialog = owner == null ? null : owner.GetValue(form) as CommonDialog;
            string answer;
            lock (Answers)
            {
                if (Answers.Count == 0 && dialog == null) return false;
                answer = Answers.Count > 0 ? Answers.Dequeue() : "cancel";
            }
            form.BeginInvoke((MethodInvoker)(() => { if (dialog != null) Answer(form, dialog, answer); else Answer(form, answer); }));
            return true;
        }

        static void Answer(Form form, CommonDialog dialog, string answer)
        {
            Console.WriteLine("[file dialog] {0} -> {1}", form.Text, answer);
            if (answer == "cancel")
            {
                form.DialogResult = DialogResult.Cancel;
                return;
            }
            if (dialog is FolderBrowserDialog)
            {
                ((FolderBrowserDialog)dialog).SelectedPath = answer;
            }
            else
            {
                typeof(FileDialog).GetField("fileNames", Any).SetValue(dialog, new[] { answer });
                typeof(FileDialog).GetField("disable_form_closed_event", Any).SetValue(dialog, true);
            }
            form.DialogResult = DialogResult.OK;
        }

        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        static void Answer(Form form, string answer)
        {
            Control[] controls = All(form).ToArray();
            Console.WriteLine("[dialog] {0}: {1}", form.Text, string.Join(" ", controls.Where(c => c is TextBox || c is CheckBox)
                .Select(c => c.Name + "=" + (c is CheckBox ? ((CheckBox)c).Checked.ToString() : c.Text))));
            if (answer != "cancel")
            {
                foreach (string edit in answer.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = edit.Split(new[] { '=' }, 2);
                    Control control = controls.First(c => c.Name == kv[0].Trim());
                    if (control is CheckBox) ((CheckBox)control).Checked = bool.Parse(kv[1]);
                    else control.Text = kv[1];
                }
            }
            IButtonControl button = answer == "cancel" ? form.CancelButton : form.AcceptButton;
            Console.WriteLine("[dialog] {0} -> {1}", form.Text, answer == "cancel" ? "cancel" : "OK");
            if (button != null) button.PerformClick();
            else form.DialogResult = answer == "cancel" ? DialogResult.Cancel : DialogResult.OK;
        }
    }
}
