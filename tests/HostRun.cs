using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace SYMERIX.Tests
{
    /// <summary>
    /// A console host of examples/ (EAHost.exe, VSHost.exe, ExcelHost.exe, beside the test dll) in its own process, on files
    /// made for the run in a fresh folder, which is also its config and data folder (user settings, paths.txt). The host
    /// prints "[ready]" when started, "[done] &lt;action&gt;" after each action and "[quit]" when it ends.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Lines = new List<string>();
        readonly BlockingCollection<string> _queue = new BlockingCollection<string>();
        readonly string _exe;
        Process _process;

        public HostRun(string exe)
        {
            _exe = exe;
            Directory.CreateDirectory(Dir);
        }

        public string PathOf(string name) { return Path.Combine(Dir, name); }

        /// <summary>Writes a file of the run (UTF-8) and returns its full path.</summary>
        public string File(string name, string text)
        {
            string path = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, text, new UTF8Encoding(false));
            return path;
        }

        /// <summary>Starts the host (again after quit) on the argument and waits until it is ready.</summary>
        public void Start(string arg)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _exe) + "\" \"" + arg + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Dir,
                StandardOutputEncoding = Encoding.UTF8,
            };
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Dir, "cfg");
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Dir, "data");
            int from = Lines.Count;
            _process = Process.Start(info);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _queue.Add(e.Data); };
            _process.BeginOutputReadLine();
            WaitFor("[ready]", from);
        }

        /// <summary>Sends user actions, one a line, and returns what the host printed until the last was done.</summary>
        public List<string> Send(params string[] lines)
        {
            int from = Lines.Count;
            foreach (string line in lines)
            {
                _process.StandardInput.WriteLine(line);
                WaitFor(line == "quit" ? "[quit]" : "[done] " + line, Lines.Count);
            }
            return Lines.Skip(from).ToList();
        }

        /// <summary>Waits for a line, from the index given on, that starts with the text; returns it.</summary>
        public string WaitFor(string start, int from = 0)
        {
            string found = Lines.Skip(from).FirstOrDefault(l => l.StartsWith(start));
            string line;
            while (found == null && _queue.TryTake(out line, 60000))
            {
                Lines.Add(line);
                if (line.StartsWith(start)) found = line;
            }
            if (found == null) throw new TimeoutException(start + "\n" + string.Join("\n", Lines));
            return found;
        }

        public void Dispose()
        {
            if (_process != null && !_process.HasExited)
            {
                try { Send("quit"); _process.WaitForExit(10000); } catch (Exception) { }
                if (!_process.HasExited) _process.Kill();
            }
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
