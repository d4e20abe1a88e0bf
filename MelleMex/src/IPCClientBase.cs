/*
 * Client side of the channel pair: Connect opens or reuses the single process-wide channel kept in
 * ChannelRegistry, optionally publishes a ClientObject and records its port under ClientPort, then
 * builds ServerObject proxies for every port listed under ServerPort. Server entries that fail
 * while their proxy is being set up are removed from the registry. AddServerObject and
 * DeleteServerObject keep the list current, and Disconnect marks the published ClientObject for a
 * short lifetime and removes the client port entry. The channel itself stays open;
 * ChannelRegistry.UnRegisterChannel releases it.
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
    public class IPCClientBase
    {
        #region クライアント

        /// <summary>
        /// Proxies to servers found by Connect or added later, matched by their _channelName.
        /// </summary>
        List<ServerObject> _serverObjectList = new List<ServerObject>();
        /// <summary>
        /// サーバ通信リストを取得する
        /// </summary>
        public List<ServerObject> ServerObjectList
        {
            get
            {
                return _serverObjectList;
            }
        }

        public string _interProcessName;
        public string _serverObjectName;
        public string _clientObjectName;
        /// <summary>
        /// True only when the latest Connect published a client object; Disconnect reads it to
        /// decide whether there is a client port to remove.
        /// </summary>
        private bool _createClientObject;

        #endregion

        public IPCClientBase(string interProcessName, string serverObjectName, string clientObjectName)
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
        /// 接続を行う
        /// </summary>
        /// <param name="appPortName"></param>
        /// <param name="createClientObject"></param>
        /// <returns></returns>
        public int Connect(string appPortName, bool createClientObject)
        {
            // Reset first, so that if Connect throws below, a later Disconnect does not remove a
            // client port entry that was never written.
            _createClientObject = false;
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

            if (createClientObject)
            {
                if (!InterProcessProc.IsRegisteredObject(_clientObjectName))
                {
                    RegisterWellKnownServiceType(_clientObjectName);
                }

                //クライアントポートのプロセス間通信情報を登録する
                ChannelRegistry.RegisterInterProcessPort(_interProcessName, false, ChannelRegistry._appPortName, ChannelRegistry._appPortIndex);
                // Set only after the registry entry exists, so Disconnect removes only what was
                // added.
                _createClientObject = createClientObject;
            }

            //サーバオブジェクトのリストを構築する
            _serverObjectList.Clear();

            // Full server port names such as "App01", as written by IPCServerBase.Start.
            string[] serverNameAry = ChannelRegistry.RegisteredPortNames(_interProcessName, true);
            foreach (string sName in serverNameAry)
            {
                string uri = InterProcessProc.GetIPCChannelURI(sName, _serverObjectName);
                // A failure while creating or setting up the proxy drops that port name from the
                // ServerPort list, so the next Connect does not try it again.
                try
                {
                    ServerObject serverObject = (ServerObject)Activator.GetObject(InterProcessProc.GetObjectType(this, _serverObjectName, typeof(ServerObject)), uri);
                    serverObject._channelName = sName;
                    _serverObjectList.Add(serverObject);
                }
                catch
                {
                    //残り物削除
                    ChannelRegistry.UnRegisterInterProcessPort(_interProcessName, true, sName);
                }
            }

            // Returns the number of usable servers; 0 means none were listed or reachable.
            return _serverObjectList.Count;
        }

        /// <summary>
        /// 接続を終了する
        /// </summary>
        public void Disconnect()
        {
            // The channel and its port index stay registered after this method; only the client
            // object and its port entry are dealt with here.
            try
            {
                //クライアントオブジェクトの時は終了するように伝える
                if (_createClientObject)
                {
                    WellKnownServiceTypeEntry[] ary = RemotingConfiguration.GetRegisteredWellKnownServiceTypes();
                    foreach (WellKnownServiceTypeEntry entry in ary)
                    {
                        // Only the well-known entry published under this instance's client object
                        // name is marked.
                        if (entry.ObjectUri.Equals(_clientObjectName))
                        {
                            //自分が作成したクライアントオブジェクトなら閉じるように伝える
                            ClientObject clientObject = (ClientObject)Activator.GetObject(
                                                             InterProcessProc.GetObjectType(this, entry.ObjectUri, typeof(ClientObject)),
                                                             InterProcessProc.GetIPCChannelURI(
                                                                ChannelRegistry.PortName,
                                                                entry.ObjectUri
                                                             )
                                                        );
                            // The proxy goes through this process's own channel to the singleton,
                            // and sets the flag that ClientObject.InitializeLifetimeService reads.
                            clientObject._close = true;
                        }
                    }
                }
            }
            finally
            {
                if (_createClientObject)
                {
                    // Runs even if marking the client object threw, and PortName matches the
                    // string that Connect wrote through RegisterInterProcessPort.
                    ChannelRegistry.UnRegisterInterProcessPort(_interProcessName, false, ChannelRegistry.PortName);
                }

                //サーバオブジェクトリストを削除リストに入れる
                //ドメインに寿命を任せる
                _serverObjectList.Clear();
            }
        }

        /// <summary>
        /// サーバオブジェクトを追加する
        /// </summary>
        /// <param name="portName"></param>
        public void AddServerObject(string portName)
        {
            string uri = InterProcessProc.GetIPCChannelURI(portName, _serverObjectName);
            // Unlike Connect, failures here propagate to the caller, and the name is added even if
            // already in the list.
            ServerObject serverObject = (ServerObject)Activator.GetObject(InterProcessProc.GetObjectType(this, _serverObjectName, typeof(ServerObject)), uri);
            serverObject._channelName = portName;
            _serverObjectList.Add(serverObject);
        }

        /// <summary>
        /// サーバオブジェクトを削除する
        /// </summary>
        /// <param name="portName"></param>
        public void DeleteServerObject(string portName)
        {
            // The index is counted alongside the foreach, so that RemoveAt can be called on the
            // list being enumerated.
            int index = 0;
            foreach(ServerObject serverObject in _serverObjectList)
            {
                if(serverObject._channelName.Equals(portName))
                {
                    _serverObjectList.RemoveAt(index);
                    // Leaving the loop right after RemoveAt is required, since continuing a
                    // foreach over a modified List throws.
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Derived classes can override this to publish their own ClientObject subclass under the
        /// same name.
        /// </summary>
        protected virtual void RegisterWellKnownServiceType(string objectName)
        {
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(ClientObject), objectName, WellKnownObjectMode.Singleton);
        }

        private static IpcChannel CreateIpcChannel(string portName)
        {
            Hashtable properties = new Hashtable();
            properties["portName"] = portName;
            // The IpcChannel authorizedGroup property is set to the current account name, limiting
            // pipe access to that account; using disposes the identity once the name is read.
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                properties["authorizedGroup"] = identity.Name;
            }
            // Null providers let the channel use its default formatter sinks.
            return new IpcChannel(properties, null, null);
        }
    }
}
