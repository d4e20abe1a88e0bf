using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using SYMERIX.XDDPExcelAddin;
using Form = System.Windows.Forms.Form;

namespace SYMERIX.Examples
{
    /// <summary>
    /// A console Excel for the add-in (014): opens the workbook named on the command line in the
    /// Excel stand-in, starts ThisAddIn and loads its ribbon as Excel does, then does the user's
    /// actions read from standard input, one a line, and prints what Excel shows.
    /// </summary>
    public static class ExcelHost
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static ApplicationClass App;
        public static ThisAddIn AddIn;
        public static MIXDDPRibbon Ribbon;
        static Control _ui;

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ExcelHost WORKBOOK  (actions on stdin; see README)");
                return 2;
            }
            MessageBoxEcho.Start();
            _ui = new Form();
            _ui.CreateControl();
            Start(args[0]);
            Console.WriteLine("[ready]");
            new Thread(ReadLoop) { IsBackground = true }.Start();
            System.Windows.Forms.Application.Run();
            return 0;
        }

        /// <summary>Opens the workbook, starts the add-in and loads the ribbon.</summary>
        public static void Start(string workbook)
        {
            App = new ApplicationClass();
            // Excel's main window, the owner of the add-in's message boxes
            if (_ui == null) { _ui = new Form(); _ui.CreateControl(); }
            App.WindowHandle = (int)_ui.Handle;
            App.Workbooks.Open(Path.GetFullPath(workbook));
            AddIn = new ThisAddIn(App);
            AddIn.OnStartup();
            Ribbon = new MIXDDPRibbon();
            Ribbon.PerformLoad();
        }

        /// <summary>Unloads the ribbon and stops the add-in.</summary>
        public static void Stop()
        {
            AddIn.OnShutdown();
        }

        /// <summary>
        /// Each line runs on the UI thread; the next is read, after "[done] line", when it is done, or
        /// when it has opened a window of the add-in that the next lines work on.
        /// </summary>
        static void ReadLoop()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Form[] before = OpenForms();
                IAsyncResult done = _ui.BeginInvoke((MethodInvoker)(() => Run(line)));
                while (!done.AsyncWaitHandle.WaitOne(50) && !OpenForms().Except(before).Any(IsAddInWindow)) { }
                Console.WriteLine("[done] " + line);
            }
            _ui.Invoke((MethodInvoker)(() => { Stop(); System.Windows.Forms.Application.ExitThread(); }));
            Console.WriteLine("[quit]");
        }

        /// <summary>A window of the add-in that waits for the user (not the self-closing progress window).</summary>
        static bool IsAddInWindow(Form form)
        {
            return form.AcceptButton != null && form.GetType().Namespace.StartsWith("SYMERIX.XDDPExcelAddin");
        }

        static Form[] OpenForms()
        {
            try { return System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray(); }
            catch (InvalidOperationException) { return new Form[0]; }
        }

        /// <summary>Does one action and prints the error it ends in, if any.</summary>
        public static void Run(string line)
        {
            Console.WriteLine("> " + line);
            try { Execute(line); }
            catch (Exception e) { Console.WriteLine("[error] " + (e is TargetInvocationException ? e.InnerException : e).Message); }
        }

        /// <summary>
        /// select ADDRESS | type VALUE | name NAME | sheet NAME | click CONTROL | pick DROPDOWN ITEM |
        /// file PATH | answer BUTTON | set FIELD VALUE | press FIELD | print | save [PATH]
        /// (CONTROL and ITEM are a ribbon field name or a label; FIELD is a control of the open window)
        /// </summary>
        public static void Execute(string line)
        {
            string[] p = line.Trim().Split(new[] { ' ' }, 2);
            string arg = p.Length > 1 ? p[1] : "";
            Worksheet sheet = (Worksheet)App.ActiveSheet;
            switch (p[0])
            {
                case "select": sheet.Range[arg].Select(); break;
                case "type": foreach (Range cell in ((Range)App.Selection).Cells) cell.Value = arg; break;
                case "name": App.ActiveWorkbook.Names.Add(arg, "=" + sheet.Name + "!" + ((Range)App.Selection).get_Address(true, true)); break;
                case "sheet": ((Worksheet)App.ActiveWorkbook.Worksheets[arg]).Activate(); break;
                case "click":
                    object control = FindRibbonControl(arg);
                    if (!(control is RibbonSplitButton ? ((RibbonSplitButton)control).PerformClick() : ((RibbonButton)control).PerformClick()))
                        Console.WriteLine("[disabled] " + arg);
                    Print();
                    break;
                case "pick":
                    string[] q = arg.Split(new[] { ' ' }, 2);
                    RibbonDropDown dropDown = (RibbonDropDown)FindRibbonControl(q[0]);
                    if (!dropDown.Select(q[1])) Console.WriteLine("[disabled] " + q[0]);
                    Print();
                    break;
                case "file": lock (DialogEcho.Answers) DialogEcho.Answers.Enqueue(arg); break;
                case "answer": lock (MessageBoxEcho.Answers) MessageBoxEcho.Answers.Enqueue(arg); break;
                case "set": SetField(arg); break;
                case "press": ((Button)FormField(arg)).PerformClick(); break;
                case "print": Print(); break;
                case "save": if (arg == "") App.ActiveWorkbook.Save(); else App.ActiveWorkbook.SaveAs(Path.GetFullPath(arg)); break;
                default: throw new ArgumentException("unknown action: " + p[0]);
            }
        }

        public static void Print()
        {
            Console.Write(((WorksheetClass)App.ActiveSheet).PrintState());
        }

        /// <summary>A ribbon field by name, or a control of a split button or item of a dropdown by label.</summary>
        static object FindRibbonControl(string name)
        {
            FieldInfo field = typeof(MIXDDPRibbon).GetField(name, Any);
            if (field != null) return field.GetValue(Ribbon);
            foreach (FieldInfo f in typeof(MIXDDPRibbon).GetFields(Any))
            {
                object value = f.GetValue(Ribbon);
                if (value is RibbonControl && ((RibbonControl)value).Label == name) return value;
                if (value is RibbonSplitButton)
                {
                    RibbonControl item = ((RibbonSplitButton)value).Items.FirstOrDefault(i => i.Label == name);
                    if (item != null) return item;
                }
            }
            throw new ArgumentException("no ribbon control " + name);
        }

        /// <summary>A public control field of the add-in's topmost open window.</summary>
        static Control FormField(string name)
        {
            Form form = OpenForms().Last(IsAddInWindow);
            return (Control)form.GetType().GetField(name).GetValue(form);
        }

        /// <summary>Text box: its text; check box and radio button: true/false; combo box: item index; list view: row index.</summary>
        static void SetField(string arg)
        {
            string[] q = arg.Split(new[] { ' ' }, 2);
            Control control = FormField(q[0]);
            string value = q.Length > 1 ? q[1] : "";
            if (control is CheckBox) ((CheckBox)control).Checked = bool.Parse(value);
            else if (control is RadioButton) { ((RadioButton)control).Checked = bool.Parse(value); ((RadioButton)control).PerformClick(); }
            else if (control is ComboBox) ((ComboBox)control).SelectedIndex = int.Parse(value);
            else if (control is ListView) ((ListView)control).Items[int.Parse(value)].Selected = true;
            else control.Text = value;
        }
    }
}
