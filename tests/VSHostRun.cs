using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using MelleMex;
using SYMERIX.EAGUIDLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.XDDPExcelLinkInterProcess;

namespace SYMERIX.Tests
{
    /// <summary>examples/VSHost in its own process, on a solution folder of C# files made for the run.</summary>
    public sealed class VSHostRun : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "vshost-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Lines = new List<string>();
        readonly BlockingCollection<string> _queue = new BlockingCollection<string>();
        Process _process;

        public const string Shapes =
            "namespace Demo.Shapes\n{\n    public class Circle\n    {\n        public const double Pi = 3.14;\n        private double radius;\n\n" +
            "        public double Area(double scale)\n        {\n            return Pi * radius * radius * scale;\n        }\n\n" +
            "        public double Area()\n        {\n            return Area(1.0);\n        }\n    }\n\n    public enum Color { Red, Green }\n}\n";
        public const string Use =
            "namespace Demo\n{\n    class Use\n    {\n        static double Run(Shapes.Circle c)\n        {\n" +
            "            double a = c.Area(2.0);\n            return a + c.Area(3.0);\n        }\n    }\n}\n";

        public VSHostRun()
        {
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Path.Combine(Dir, "Shapes.cs"), Shapes);
            File.WriteAllText(Path.Combine(Dir, "Use.cs"), Use);
            File.WriteAllText(Path.Combine(Dir, "readme.txt"), "notes\n");
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VSHost.exe") + "\" \"" + Dir + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8,
            };
            _process = Process.Start(info);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _queue.Add(e.Data); };
            _process.BeginOutputReadLine();
            WaitFor("[ready]");
        }

        public string PathOf(string name) { return Path.Combine(Dir, name); }

        /// <summary>Sends user actions and returns what the host printed for them.</summary>
        public List<string> Send(params string[] lines)
        {
            int from = Lines.Count;
            foreach (string line in lines)
            {
                _process.StandardInput.WriteLine(line);
                WaitFor("[done] " + line, Lines.Count);
            }
            return Lines.Skip(from).ToList();
        }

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
            if (!_process.HasExited)
            {
                try { _process.StandardInput.WriteLine("quit"); WaitFor("[quit]"); _process.WaitForExit(10000); } catch (Exception) { }
                if (!_process.HasExited) _process.Kill();
            }
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The peers of the VS package in another AppDomain, with their own channel: the Excel add-in's XDDPExcelLink server and
    /// VSSRCLink client (app port "MIXDDPExcel"), or the modelling tool's EAGUIDLink server ("MIEA"). Each records what it receives.
    /// </summary>
    public class VSPeer : MarshalByRefObject
    {
        public readonly List<string> Received = new List<string>();
        XDDPExcelLinkIPCServer _excel;
        EAGUIDLinkIPCServer _model;
        VSSRCLinkIPCClient _source;

        public static VSPeer Create(out AppDomain domain)
        {
            domain = AppDomain.CreateDomain("peer", null, AppDomain.CurrentDomain.SetupInformation);
            return (VSPeer)domain.CreateInstanceAndUnwrap(typeof(VSPeer).Assembly.FullName, typeof(VSPeer).FullName);
        }

        public void StartExcel(TMLinkResult answer)
        {
            _excel = new XDDPExcelLinkIPCServer();
            _excel.Start("MIXDDPExcel");
            XDDPExcelLinkServerHelperClass.GetInstance().LinkTMEvent += data =>
            {
                Received.Add(string.Join("|", data._linkKeyName, data._linkClassName, data._linkAttributeMethod,
                    data._linkAttribulteMethodData == null ? "" : data._linkAttribulteMethodData._returnValue._fullTypeName));
                return answer;
            };
            XDDPExcelLinkServerHelperClass.GetInstance().RefLinkTMEvent += data => { Received.AddRange(Describe(data)); return answer; };
        }

        public void StartModel(EAGUIDLinkResult answer)
        {
            _model = new EAGUIDLinkIPCServer();
            _model.Start("MIEA");
            EAGUIDLinkServerHelperClass.GetInstance().LinkEAGUIDEvent += data =>
            {
                Received.Add(string.Join("|", data._type == LinkType.code ? "code" : "other", data._connection, data._guid, data._linkClassName, data._linkAttributeMethod));
                return answer;
            };
        }

        /// <summary>Connects as the Excel add-in's VSSRCLink client; returns the number of VS servers found.</summary>
        public int ConnectSource()
        {
            if (_source == null) _source = new VSSRCLinkIPCClient();
            return _source.Connect("MIXDDPExcel", false);
        }

        public VSSRCLinkResult LinkVSSRC(string file, string className, string member)
        {
            VSSRCLinkData data = new VSSRCLinkData { _srcFileName = file, _linkClassName = className, _linkAttributeMethod = member };
            return ((VSSRCLinkServerObject)_source.ServerObjectList[0]).LinkVSSRC(data);
        }

        public string[] FindRefVSSRC(string file, string className, string member)
        {
            VSSRCLinkData data = new VSSRCLinkData { _srcFileName = file, _linkClassName = className, _linkAttributeMethod = member };
            VSSRCFindRefResult result = ((VSSRCLinkServerObject)_source.ServerObjectList[0]).FindRefVSSRC(data, true);
            return new[] { result._result == VSSRCLinkResult.success ? "success" : "other" }.Concat(Describe(result)).ToArray();
        }

        /// <summary>One line per member: file name|class|member|x,y,relation index of each point.</summary>
        static IEnumerable<string> Describe(VSSRCFindRefResult result)
        {
            if (result._refDataList == null) yield break;
            foreach (VSSRCFindRefData refData in result._refDataList)
                foreach (VSSRCFindRefPointData point in refData._lineDataDic.Values)
                    yield return string.Join("|", Path.GetFileName(refData._srcFileName), refData._className, point._atterMethodName,
                        string.Join(" ", point._lineList.Select(p => p.GetPointString())));
        }

        public void Stop()
        {
            if (_excel != null) _excel.Stop();
            if (_model != null) _model.Stop();
            if (_source != null) _source.Disconnect();
            ChannelRegistry.UnRegisterChannel();
        }
    }
}
