/*
 * Server side of the channel pair: Start opens or reuses the process-wide channel kept in
 * ChannelRegistry, publishes a ServerObject, records its port under ServerPort, then builds
 * ClientObject proxies for every port listed under ClientPort. Client entries that fail while
 * their proxy is being set up are removed from the registry. AddClientObject and
 * DeleteClientObject keep the list current, and Stop marks the published ServerObject for a short
 * lifetime and always removes the server port entry. The channel itself is released only by
 * ChannelRegistry.UnRegisterChannel, which is shared with IPCClientBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;

namespace MelleMex
{
    public class IPCServerBase
    {
        public string _interProcessName;
        public string _serverObjectName;
        public string _clientObjectName;

        #region サーバ

        /// <summary>
        /// Proxies to clients found by Start or added later, matched by their _portName.
        /// </summary>
        List<ClientObject> _clientObjectList = new List<ClientObject>();
        /// <summary>
        /// クライアント通信リストを取得する
        /// </summary>
        public List<ClientObject> ClientObjectList
        {
            get
            {
                return _clientObjectList;
            }
        }

        #endregion

        public IPCServerBase(string interProcessName, string serverObjectName, string clientObjectName)
        {
            _interProcessName = interProcessName;
            _serverObjectName = serverObjectName;
            _clientObjectName = clientObjectName;
        }

        /// <summary>
        /// サーバチャネルの名称を取得する
        /// </summary>
        public string PortName
        {
            get
            {
                return ChannelRegistry.PortName;
            }
        }

        /// <summary>
        /// 開始する
        /// </summary>
        /// <param name="appPortName"></param>
        public void Start(string appPortName)
        {
            //チャネルが始められていない場合は新しいチャネルを開始する
            if (ChannelRegistry._appPortName != null)
            {
                // The process has one channel, so every server and client in it must use the same
                // application port name.
                if (!appPortName.Equals(ChannelRegistry._appPortName))
                {
                    //既に起動しているチャネルと指定したポート名が異なる場合はエラー
                    throw new Exception("既に起動しているチャネルのポート名と指定したアプリケーションのポート名が異なります");
                }

                if (ChannelRegistry._ipcChannel == null)
                {
                    //ポートを開始しているのにチャネルが作成されていない場合はエラー
                    throw new Exception("既にチャネルが起動しているがチャネルが登録されていない");
                }
            }
            else if (ChannelRegistry._ipcChannel != null)
            {
                //アプリケーションポートが設定されていない場合はありえない
                throw new Exception("アプリケーション名が設定していないのにチャネルが既に存在する");
            }

            //アプリケーションポートの使用可能なインデックスを取得する
            byte appPortIndex = ChannelRegistry.GetNewAppPortIndex(appPortName);
            //ポート名同士の競合で重複する可能性があるが、チャネルは
            //指定した名前に数字を前置詞で足したものが元なので開始地点を保存しておく
            string newPortName = appPortName + appPortIndex.ToString("X2");
            // Only the first Start or Connect in the process opens the channel; later calls reuse
            // it along with the index recorded then.
            if (ChannelRegistry._appPortName == null)
            {
                //通信ポートを開く
                ChannelRegistry._ipcChannel = CreateIpcChannel(newPortName);
                // Passing false registers the channel without requiring remoting security.
                ChannelServices.RegisterChannel(ChannelRegistry._ipcChannel, false);

                //アプリケーションポート名を記録しておく
                ChannelRegistry._appPortName = appPortName;
                ChannelRegistry._appPortIndex = appPortIndex;

                //登録から開放までの間にハングアップした時のことを考えて
                //先にポートインデックスを登録する
                ChannelRegistry.RegisterAppPortIndex(appPortName, appPortIndex);
            }

            // A name can be published only once per process, so restarting reuses the first
            // registration.
            if (!InterProcessProc.IsRegisteredObject(_serverObjectName))
            {
                RegisterWellKnownServiceType(_serverObjectName);
            }

            //サーバポートのプロセス間通信情報を登録する
            ChannelRegistry.RegisterInterProcessPort(_interProcessName, true, ChannelRegistry._appPortName, ChannelRegistry._appPortIndex);

            //クライアントオブジェクトのリストを構築する
            _clientObjectList.Clear();

            // Full client port names such as "App02", as written by IPCClientBase.Connect.
            string[] clientNameAry = ChannelRegistry.RegisteredPortNames(_interProcessName, false);
            foreach (string cName in clientNameAry)
            {
                // A failure while creating or setting up the proxy drops that port name from the
                // ClientPort list, so the next Start does not try it again.
                try
                {
                    string uri = InterProcessProc.GetIPCChannelURI(cName, _clientObjectName);
                    ClientObject clientObject = (ClientObject)Activator.GetObject(InterProcessProc.GetObjectType(this, _clientObjectName, typeof(ClientObject)), uri);
                    clientObject._portName = cName;
                    _clientObjectList.Add(clientObject);
                }
                catch
                {
                    //残り物削除
                    ChannelRegistry.UnRegisterInterProcessPort(_interProcessName, false, cName);
                }
            }
        }

        /// <summary>
        /// 終了する
        /// </summary>
        public void Stop()
        {
            try
            {
                // Unlike IPCClientBase.Disconnect, the scan runs on every call, because Start
                // always publishes the server object.
                WellKnownServiceTypeEntry[] ary = RemotingConfiguration.GetRegisteredWellKnownServiceTypes();
                foreach (WellKnownServiceTypeEntry entry in ary)
                {
                    if (entry.ObjectUri.Equals(_serverObjectName))
                    {
                        //自分が作成したサーバオブジェクトなら閉じるように伝える
                        ServerObject serverObject = (ServerObject)Activator.GetObject(
                                                         InterProcessProc.GetObjectType(this, entry.ObjectUri, typeof(ServerObject)),
                                                         InterProcessProc.GetIPCChannelURI(
                                                            ChannelRegistry.PortName,
                                                            entry.ObjectUri
                                                         )
                                                    );
                        // The proxy goes through this process's own channel to the singleton, and
                        // sets the flag that ServerObject.InitializeLifetimeService reads.
                        serverObject._close = true;
                    }
                }
            }
            finally
            {
                // Runs even if marking the server object threw, and PortName matches the string
                // that Start wrote.
                ChannelRegistry.UnRegisterInterProcessPort(_interProcessName, true, ChannelRegistry.PortName);

                //クライアントオブジェクトリストを削除リストに入れる
                //ドメインに寿命を任せる
                _clientObjectList.Clear();
            }
        }

        /// <summary>
        /// クライアントオブジェクトを追加する
        /// </summary>
        /// <param name="portName"></param>
        public void AddClientObject(string portName)
        {
            string uri = InterProcessProc.GetIPCChannelURI(portName, _clientObjectName);
            // Failures are swallowed, so an unreachable client is just left out of the list.
            try
            {
                ClientObject clientObject = (ClientObject)Activator.GetObject(InterProcessProc.GetObjectType(this, _clientObjectName, typeof(ClientObject)), uri);
                if (clientObject != null)
                {
                    clientObject._portName = portName;
                    _clientObjectList.Add(clientObject);
                }
            }
            catch
            {
                //アクセス不可の場合
            }
        }

        /// <summary>
        /// クライアントオブジェクトを削除する
        /// </summary>
        /// <param name="portName"></param>
        public void DeleteClientObject(string portName)
        {
            // The index is counted alongside the foreach, so that RemoveAt can be called on the
            // list being enumerated.
            int index = 0;
            foreach(ClientObject clientObject in _clientObjectList)
            {
                if(clientObject._portName.Equals(portName))
                {
                    _clientObjectList.RemoveAt(index);
                    // Leaving the loop right after RemoveAt is required, since continuing a
                    // foreach over a modified List throws.
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Derived classes can override this to publish their own ServerObject subclass under the
        /// same name.
        /// </summary>
        protected virtual void RegisterWellKnownServiceType(string objectName)
        {
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(ServerObject), objectName, WellKnownObjectMode.Singleton);
        }

        private static IpcChannel CreateIpcChannel(string portName)
        {
            Hashtable properties = new Hashtable();
            properties["portName"] = portName;
            // The IpcChannel authorizedGroup property is set to the current account name; using
            // disposes the identity once the name is read.
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                properties["authorizedGroup"] = identity.Name;
            }
            return new IpcChannel(properties, null, null);
        }
    }
}
