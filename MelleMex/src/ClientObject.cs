/*
 * Remotely callable object that the client side hosts, so a server can signal that a channel was
 * opened or closed. Each call is forwarded to the instance obtained from
 * ClientHelperClass.GetInstance. Its remoting lifetime is infinite unless _close is set, in which
 * case a lease of a few seconds is used.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace MelleMex
{
    /// <summary>
    /// サーバからクライアント側へ送られたイベントを扱う
    /// </summary>
    public class ClientObject : MarshalByRefObject
    {
        /// <summary>
        /// ヘルパークラス
        /// </summary>
        protected ClientHelperClass _helper;
        /// <summary>
        /// チャネルの切断フラグ
        /// </summary>
        public bool _close;
        /// <summary>
        /// チャネルの名称
        /// </summary>
        public string _portName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ClientObject()
        {
            // The instance comes from a static accessor, so every ClientObject in the process
            // forwards to what that accessor returns.
            _helper = ClientHelperClass.GetInstance();
        }

        /// <summary>
        /// サーバからチャネルオープンイベントが発生した時にコールされる
        /// </summary>
        /// <param name="channelName"></param>
        public void ServerOpen(string channelName)
        {
            _helper.ServerOpen(channelName);
        }

        /// <summary>
        /// サーバからチャネルクローズイベントが発生した時にコールされる
        /// </summary>
        /// <param name="channelName"></param>
        public void ServerClose(string channelName)
        {
            _helper.ServerClose(channelName);
        }

        /// <summary>
        /// 寿命
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            //通常はクライアントなので永久
            if(!_close)
            {
                // Returning null gives the object an infinite lease, so remoting does not collect
                // it while it is idle.
                return null;
            }
            ILease lease = (ILease)base.InitializeLifetimeService();
            // Lease times can only be changed while the lease is still in its Initial state, hence
            // the check.
            if (lease.CurrentState == LeaseState.Initial)
            {
                //閉じるときは寿命を減らす
                lease.InitialLeaseTime = TimeSpan.FromSeconds(2);
                lease.SponsorshipTimeout = TimeSpan.FromSeconds(5);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(1);
            }
            return lease;
        }
    }
}
