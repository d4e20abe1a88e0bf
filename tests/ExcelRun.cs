using System;
using System.IO;
using System.Linq;
using System.Text;
using SYMERIX.Examples;

namespace SYMERIX.Tests
{
    /// <summary>
    /// Runs the Excel add-in as ExcelHost does (stand-in workbook, ThisAddIn, ribbon) on files made
    /// for the run, and returns what the host printed for each action.
    /// </summary>
    static class ExcelRun
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "excel-tests-" + Guid.NewGuid().ToString("N"));

        static ExcelRun()
        {
            Directory.CreateDirectory(Dir);
            MessageBoxEcho.Start();
        }

        /// <summary>Writes a file of the run (UTF-8 with BOM, as 016 writes CSV) and returns its path.</summary>
        public static string File(string name, params string[] lines)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", new UTF8Encoding(true));
            return path;
        }

        /// <summary>Opens the workbook, does the actions and returns the output of each, keyed by action.</summary>
        public static string[] Run(string workbook, params string[] actions)
        {
            lock (Dir)
            {
                StringWriter output = new StringWriter();
                TextWriter console = Console.Out;
                Console.SetOut(TextWriter.Synchronized(output));
                try
                {
                    ExcelHost.Start(workbook);
                    try { foreach (string action in actions) ExcelHost.Run(action); }
                    finally { ExcelHost.Stop(); }
                }
                finally { Console.SetOut(console); }
                return ("\n" + output).Split(new[] { "\n> " }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
