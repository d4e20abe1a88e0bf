using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SYMERIX.Examples
{
    /// <summary>
    /// Does the user's part for the other dialogs an add-in shows, as MessageBoxEcho does for message boxes: a file dialog
    /// gets the next of Answers as its file name ("cancel" cancels); any other dialog form is printed with its editable
    /// controls, takes the edits of the next answer ("name=value;name=value", a check box takes true/false) and is
    /// closed with its accept button ("cancel": its cancel button).
    /// </summary>
    public static class DialogEcho
    {
        public static readonly Queue<string> Answers = new Queue<string>();
        static readonly HashSet<Form> _seen = new HashSet<Form>();
        static System.Threading.Timer _timer;
        const BindingFlags _private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static void Start()
        {
            // Mono's file dialog starts in the desktop folder (its default, and the last folder it remembers)
            // and refuses any file name while that folder is missing, as it is on a server.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            _timer = new System.Threading.Timer(_ => Poll(), null, 100, 100);
        }

        static string Next()
        {
            lock (Answers) return Answers.Count > 0 ? Answers.Dequeue() : "cancel";
        }

        static void Poll()
        {
            Form[] forms;
            try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return; }
            foreach (Form form in forms)
            {
                if (!form.Visible || !form.Modal || form.GetType().GetField("msgbox_text", _private) != null || !_seen.Add(form)) continue;
                FieldInfo owner = form.GetType().GetField("owner", _private);
                FileDialog dialog = owner == null ? null : owner.GetValue(form) as FileDialog;
                string answer = Next();
                if (dialog != null)
                {
                    Console.WriteLine("[file dialog] {0} -> {1}", dialog.Title, answer);
                    form.BeginInvoke((MethodInvoker)(() =>
                    {
                        if (answer != "cancel") ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", _private).GetValue(dialog)).Text = answer;
                        ((Button)typeof(FileDialog).GetField(answer == "cancel" ? "cancelButton" : "openSaveButton", _private).GetValue(dialog)).PerformClick();
                    }));
                    continue;
                }
                form.BeginInvoke((MethodInvoker)(() => Answer(form, answer)));
            }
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
            else { form.DialogResult = answer == "cancel" ? DialogResult.Cancel : DialogResult.OK; }
        }
    }
}
