using System;
using System.Collections.Generic;

namespace MelleMex
{
    public class InterProcessProc
    {
        /// <summary>
        /// オブジェクトへアクセスするＵＲＬの形式
        /// </summary>
        public const string IPCCHANNELURIFORMAT = "ipc://{0}/{1}";

        /// <summary>
        /// ポート名末尾に付け加えるインデックスの最大値
        /// </summary>
        public const int _maxIndex = 10000;

        #region ポート名

        /// <summary>
        /// 指定したポート名の末尾に数字を付けたポート名を取得する
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="channelAry"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public static string GetCreateChannelName(string portName, string[] channelAry, ref int suffix)
        {
            // The suffix is advanced before use and wraps to 1 once it reaches 10000, so the first
            // candidate is always one past the previous value.
            if(suffix >= _maxIndex)
            {
                suffix = 1;
            }
            else
            {
                suffix++;
            }
            // Only names starting with portName matter, since only those can collide with a
            // candidate.
            List<string> list = GetChannelList(portName, channelAry);
            if(list.Count == 0)
            {
                // With no matching names the advanced suffix is used directly: portName "P" and
                // suffix 3 give "P4".
                return portName + suffix.ToString();
            }
            string channelName;
            int newIndex = suffix;
            // Probes upward until a free name is found: with suffix 3 and list {"P4","P5"}, it
            // tries P4, P5, returns "P6" and sets suffix to 6; the probe may go past 10000.
            while(true)
            {
                channelName = portName + newIndex.ToString();
                if(!list.Contains(channelName))
                {
                    suffix = newIndex;
                    return channelName;
                }
                newIndex++;
            }
        }

        /// <summary>
        /// 指定したポート名で始まるチャネル名の List を取得する
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="channelAry"></param>
        /// <returns></returns>
        public static List<string> GetChannelList(string portName, string[] channelAry)
        {
            List<string> list = new List<string>();
            foreach (string name in channelAry)
            {
                // Null and empty entries are skipped, so they cannot match an empty portName
                // prefix.
                if(string.IsNullOrEmpty(name))
                {
                    continue;       //空パスは飛ばす
                }
                // Keeps names where portName is found at position 0, i.e. a prefix match.
                if (name.IndexOf(portName) == 0)
                {
                    list.Add(name);
                }
            }
            return list;
        }

        /// <summary>
        /// 指定したポート名の前置詞に指定したチャネル名に付加された数字を取得する
        /// エラーが発生したり、ポート名が正しくない場合は -1 を返す
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="portName"></param>
        /// <returns></returns>
        public static int GetChannelSuffixIndex(string channelName, string portName)
        {
            // A name without the prefix gives -1, e.g. "Q1" for prefix "P".
            if (channelName.IndexOf(portName) != 0)
            {
                return -1;
            }
            string suffixText = channelName.Substring(portName.Length, channelName.Length - portName.Length);
            int suffixIndex;
            // Whatever follows the prefix must parse as an int: "P12" gives 12, while "P" (empty
            // rest) and "Pab" give -1.
            if (int.TryParse(suffixText, out suffixIndex))
            {
                return suffixIndex;
            }
            return -1;
        }

        #endregion

        /// <summary>
        /// チャネルのプロトコルを含んだ名称を取得する
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static string GetIPCChannelURI(string portName, string objectName)
        {
            return string.Format(IPCCHANNELURIFORMAT, portName, objectName);
        }

        /// <summary>
        /// オブジェクト名がこのプロセスで既に公開されているか
        /// 再び開始したサーバ・接続したクライアントは最初の登録を使う（同じ名前の二度目の登録はできない）
        /// </summary>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static bool IsRegisteredObject(string objectName)
        {
            // Compares against every well-known service type registered in this AppDomain.
            return Array.Exists(System.Runtime.Remoting.RemotingConfiguration.GetRegisteredWellKnownServiceTypes(), e => e.ObjectUri == objectName);
        }

        /// <summary>
        /// 通信クラスと同じ名前空間にあるオブジェクト名のクラスを取得する
        /// プロキシをそのクラスで作ることで、派生クラスへのキャストが通る
        /// </summary>
        /// <param name="ipc">IPCServerBase/IPCClientBase の派生クラス</param>
        /// <param name="objectName"></param>
        /// <param name="baseType">見つからない時のクラス</param>
        /// <returns></returns>
        public static Type GetObjectType(object ipc, string objectName, Type baseType)
        {
            Type ipcType = ipc.GetType();
            // For example, a derived class in namespace Foo and objectName "Server" look up
            // Foo.Server in the same assembly, falling back to baseType when it is absent.
            return ipcType.Assembly.GetType(ipcType.Namespace + "." + objectName) ?? baseType;
        }
    }
}
