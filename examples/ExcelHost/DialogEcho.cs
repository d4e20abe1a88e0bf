using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SYMERIX.Examples
{
    /// <summary>
    /// Does a user's part for the file and folder dialogs an add-in opens: each one takes the next
    /// path of Answers (queued from a "file PATH" line) and is confirmed with it, or is cancelled when
    /// none is queued. Mono draws these dialogs itself, so the dialog form is found among the open forms.
    /// </summary>
    public static class DialogEcho
    {
        public static readonly Queue<string> Answers = new Queue<string>();
        static readonly HashSet<Form> _seen = new HashSet<Form>();
        static System.Threading.Timer _timer;
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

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
                FieldInfo ownerField = form.GetType().GetField("owner", Any);
                CommonDialog dialog = ownerField == null ? null : ownerField.GetValue(form) as CommonDialog;
                if (dialog == null || !form.Visible || !_seen.Add(form)) continue;
                string answer = null;
                lock (Answers) { if (Answers.Count > 0) answer = Answers.Dequeue(); }
                Console.WriteLine("[dialog] {0} -> {1}", form.Text, answer ?? "cancel");
                form.BeginInvoke((MethodInvoker)(() => Answer(form, dialog, answer)));
            }
        }

        static void Answer(Form form, CommonDialog dialog, string answer)
        {
            if (answer == null)
            {
                form.DialogResult = DialogResult.Cancel;
            }
            else if (dialog is FolderBrowserDialog)
            {
                ((FolderBrowserDialog)dialog).SelectedPath = answer;
                form.DialogResult = DialogResult.OK;
            }
            else
            {
                typeof(FileDialog).GetField("fileNames", Any).SetValue(dialog, new[] { answer });
                typeof(FileDialog).GetField("disable_form_closed_event", Any).SetValue(dialog, true);
                form.DialogResult = DialogResult.OK;
            }
        }
    }
}
