/*
 * Connects two processes over .NET Remoting so that one can ask the other to perform a link
 * request or a find-references request. The client and server base classes are built with the same
 * three names from InterProcessName, and each side registers its remoting object as a singleton
 * well-known type. A call on VSSRCLinkServerObject is forwarded to the process-wide
 * VSSRCLinkServerHelperClass, which raises its event so that the hosting code, through the
 * handlers it attached, produces the result. The client object likewise holds the shared client
 * helper.
 */
using MelleMex;
using SYMERIX.LinkInterProcess;
using System.Threading;

namespace SYMERIX.VSSRCLinkInterProcess
{
    public class InterProcessName
    {
        /// <summary>
        /// VSSRCLinkIPCClient and VSSRCLinkIPCServer both pass these same three constants to their
        /// bases, so changing one changes the endpoint name on both sides at once.
        /// </summary>
        public const string INTERPROCESS_NAME = "VSSRCLink";
        public const string SERVER_OBJECT_NAME = "VSSRCLinkServerObject";
        public const string CLIENT_OBJECT_NAME = "VSSRCLinkClientObject";
    }

    public delegate VSSRCLinkResult SRCLinkDelegate(VSSRCLinkData data);
    public delegate VSSRCFindRefResult SRCFindRefDelegate(VSSRCLinkData data, bool beforeDocumentState);


    public class VSSRCLinkServerHelperClass :ServerHelperClass
    {
        /// <summary>
        /// GetInstance sets this once and nothing clears it, so handlers attached to this instance
        /// stay in effect for the rest of the process.
        /// </summary>
        private static VSSRCLinkServerHelperClass _instance;                                // ServerHelperClass

        public event SRCLinkDelegate LinkVSSRCEvent;
        public event SRCFindRefDelegate FindRefVSSRCEvent;

        protected VSSRCLinkServerHelperClass()
        {
        }

        /// <summary>
        /// Lazy singleton; concurrent first calls keep only the first instance made.
        /// </summary>
        public static VSSRCLinkServerHelperClass GetInstance()
        {
            if (_instance == null)
            {
                Interlocked.CompareExchange(ref _instance, new VSSRCLinkServerHelperClass(), null);
            }

            return _instance;
        }

        /// <summary>
        /// With no LinkVSSRCEvent handler attached, the caller gets ERROR_OTHER instead of
        /// an exception.
        /// </summary>
        public VSSRCLinkResult LinkVSSRC(VSSRCLinkData data)
        {
            if (LinkVSSRCEvent != null)
            {
                // If several handlers are attached, all of them run and only the last one's return
                // value reaches the caller.
                return LinkVSSRCEvent(data);
            }

            return VSSRCLinkResult.ERROR_OTHER;
        }

        public VSSRCFindRefResult FindRefVSSRC(VSSRCLinkData data, bool beforeDocumentState)
        {
            if (FindRefVSSRCEvent != null)
            {
                return FindRefVSSRCEvent(data, beforeDocumentState);
            }

            // Without a handler, the caller gets a default-constructed result rather than null.
            return new VSSRCFindRefResult();
        }
    }

    public class VSSRCLinkClientHelperClass : ClientHelperClass
    {
        private static VSSRCLinkClientHelperClass _instance;                                // ClientHelperClass

        protected VSSRCLinkClientHelperClass()
        {
        }

        public static VSSRCLinkClientHelperClass GetInstance()
        {
            if (_instance == null)
            {
                // Concurrent first calls keep only the first instance made.
                Interlocked.CompareExchange(ref _instance, new VSSRCLinkClientHelperClass(), null);
            }

            return _instance;
        }
    }

    public class VSSRCLinkIPCClient : IPCClientBase
    {
        public VSSRCLinkIPCClient(): base(InterProcessName.INTERPROCESS_NAME, InterProcessName.SERVER_OBJECT_NAME, InterProcessName.CLIENT_OBJECT_NAME)
        {
        }

        protected override void RegisterWellKnownServiceType(string objectName)
        {
            // Singleton mode makes one object serve every remote call under objectName, and
            // because that object's constructor takes the shared helper, any instance the runtime
            // creates still reaches the same helper.
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(VSSRCLinkClientObject), objectName,
                System.Runtime.Remoting.WellKnownObjectMode.Singleton);
        }
    }

    public class VSSRCLinkIPCServer : IPCServerBase
    {
        public VSSRCLinkIPCServer(): base(InterProcessName.INTERPROCESS_NAME, InterProcessName.SERVER_OBJECT_NAME, InterProcessName.CLIENT_OBJECT_NAME)
        {
        }

        protected override void RegisterWellKnownServiceType(string objectName)
        {
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(VSSRCLinkServerObject), objectName,
                System.Runtime.Remoting.WellKnownObjectMode.Singleton);
        }
    }


    public class VSSRCLinkServerObject :ServerObject
    {
        public VSSRCLinkServerObject()
        {
            // Taking the singleton here ties every remote call to the helper whose events the host
            // process has subscribed to, and the casts below rely on this being a
            // VSSRCLinkServerHelperClass.
            _helper = VSSRCLinkServerHelperClass.GetInstance();
        }

        public VSSRCLinkResult LinkVSSRC(VSSRCLinkData data)
        {
            return ((VSSRCLinkServerHelperClass)_helper).LinkVSSRC(data);
        }

        public VSSRCFindRefResult FindRefVSSRC(VSSRCLinkData data, bool beforeDocumentState)
        {
            return ((VSSRCLinkServerHelperClass)_helper).FindRefVSSRC(data, beforeDocumentState);
        }

    }

    public class VSSRCLinkClientObject :ClientObject
    {
        public VSSRCLinkClientObject()
        {
            _helper = VSSRCLinkClientHelperClass.GetInstance();
        }
    }
}
