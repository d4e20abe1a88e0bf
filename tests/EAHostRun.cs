using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace SYMERIX.Tests
{
    /// <summary>examples/EAHost in its own process, on files made for the run in a fresh folder (also its config folders).</summary>
    public sealed class EAHostRun : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "eahost-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Lines = new List<string>();
        readonly BlockingCollection<string> _queue = new BlockingCollection<string>();
        Process _process;

        public EAHostRun() { Directory.CreateDirectory(Dir); }

        public string File(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            System.IO.File.WriteAllText(path, text, new UTF8Encoding(false));
            return path;
        }

        /// <summary>The paths.txt that the tool keeps in the user's application data (read by 006 and 016).</summary>
        public void PathsTxt(string text) { File("cfg\\Sparx Systems\\EA\\paths.txt", text); }

        public void Start(string model)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EAHost.exe") + "\" \"" + model + "\"")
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

        /// <summary>Sends one user action and returns what the host printed for it.</summary>
        public List<string> Send(string line)
        {
            int from = Lines.Count;
            _process.StandardInput.WriteLine(line);
            WaitFor(line == "quit" ? "[quit]" : "[done] " + line, from);
            return Lines.Skip(from).ToList();
        }

        /// <summary>Waits for a line, from the index given on, that starts with the text; returns it.</summary>
        public string WaitFor(string start, int from = 0)
        {
            string found = Lines.Skip(from).FirstOrDefault(l => l.StartsWith(start));
            string line;
            while (found == null && _queue.TryTake(out line, 30000))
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
