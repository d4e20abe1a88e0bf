using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleMex;
using SYMERIX.EAGUIDLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.XDDPExcelLinkInterProcess;

namespace SYMERIX.Tests
{
    /// <summary>The C# files of the solution that VSHost opens in the tests.</summary>
    public static class VSSolution
    {
        public const string Shapes =
            "namespace Demo.Shapes\n{\n    public class Circle\n    {\n        public const double Pi = 3.14;\n        private double radius;\n\n" +
            "        public double Area(double scale)\n        {\n            return Pi * radius * radius * scale;\n        }\n\n" +
            "        public double Area()\n        {\n            return Area(1.0);\n        }\n    }\n\n    public enum Color { Red, Green }\n}\n";
        public const string Use =
            "namespace Demo\n{\n    class Use\n    {\n        static double Run(Shapes.Circle c)\n        {\n" +
            "            double a = c.Area(2.0);\n            return a + c.Area(3.0);\n        }\n    }\n}\n";

        /// <summary>VSHost in its own process on a folder of Shapes.cs, Use.cs and readme.txt.</summary>
        public static HostRun Start()
        {
            HostRun vs = new HostRun("VSHost.exe");
            vs.File("Shapes.cs", Shapes);
            vs.File("Use.cs", Use);
            vs.File("readme.txt", "notes\n");
            vs.Start(vs.Dir);
            return vs;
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

        public void Stop()
        {
            if (_excel != null) _excel.Stop();
            if (_model != null) _model.Stop();
            if (_source != null) _source.Disconnect();
            ChannelRegistry.UnRegisterChannel();
        }
    }
}
