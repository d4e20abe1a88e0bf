/*
 * Remotely callable object that the server side publishes, so a client can signal that a channel
 * was opened or closed. Each call is forwarded to the instance from ServerHelperClass.GetInstance.
 * Its remoting lifetime is infinite unless _close is set, which gives it a lease of a few seconds.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace MelleMex
{
    /// <summary>
    /// クライアントからサーバ側へ送られたイベントを扱う
    /// </summary>
    public class ServerObject : MarshalByRefObject
    {
        /// <summary>
        /// ヘルパークラス
        /// </summary>
        protected ServerHelperClass _helper;
        /// <summary>
        /// サーバチャネルの切断フラグ
        /// </summary>
        public bool _close;
        /// <summary>
        /// チャネルの名称
        /// </summary>
        public string _channelName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServerObject()
        {
            // The instance comes from a static accessor, so every ServerObject in the process
            // forwards to what that accessor returns.
            _helper = ServerHelperClass.GetInstance();
        }

        /// <summary>
        /// クライアントからチャネルオープンイベントが発生した時にコールされる
        /// </summary>
        /// <param name="channelName"></param>
        public void ClientOpen(string channelName)
        {
            _helper.ClientOpen(channelName);
        }

        /// <summary>
        /// クライアントからチャネルクローズイベントが発生した時にコールされる
        /// </summary>
        /// <param name="channelName"></param>
        public void ClientClose(string channelName)
        {
            _helper.ClientClose(channelName);
        }

        /// <summary>
        /// 寿命
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            //通常はサーバなので永久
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
