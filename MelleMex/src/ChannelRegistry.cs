/*
 * Keeps the process-wide remoting channel state in static fields and records in HKEY_CURRENT_USER
 * which port indexes and port names are in use, so that separate processes can find each other.
 * Under the AppPort key, each application port name maps to a binary value listing its taken
 * indexes. Under InterProcess plus an inter-process name, the ServerPort and ClientPort values
 * hold string lists of full port names. IPCServerBase and IPCClientBase pick a free index with
 * GetNewAppPortIndex, open the channel, fill the static fields, then register the index and their
 * port name. UnRegisterChannel undoes the index registration and releases the channel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace MelleMex
{
    /// <summary>
    /// Every member is static, so one channel, name and index are shared by all server and client
    /// objects in the process.
    /// </summary>
    public class ChannelRegistry
    {
        #region 定数

        /// <summary>
        /// ポート名が記述されているサブキー
        /// </summary>
        public const string _CHANNEL_PORT_KEYNAME = @"Software\MiviLio\AppPort";

        /// <summary>
        /// プロセス間通信
        /// </summary>
        public const string _CHANNEL_INTERPROCESS_KEYNAME = @"Software\MiviLio\InterProcess\";

        /// <summary>
        /// サーバがオープンしているポート番号が記述された値
        /// </summary>
        public const string _CHANNEL_SERVERPORT_ENTRYNAME = @"ServerPort";

        /// <summary>
        /// クライアントがオープンしているポート番号が記述された値
        /// </summary>
        public const string _CHANNEL_CLIENTPORT_ENTRYNAME = @"ClientPort";

        #endregion

        #region 静的変数

        /// <summary>
        /// アプリケーションのポート名
        /// </summary>
        public static string _appPortName;

        /// <summary>
        /// アプリケーションのポートインデックス
        /// </summary>
        public static byte _appPortIndex;

        /// <summary>
        /// チャネル
        /// </summary>
        public static IChannel _ipcChannel;

        #endregion

        /// <summary>
        /// サーバチャネルの名称を取得する
        /// </summary>
        public static string PortName
        {
            // Reads the statics filled by Start or Connect, so it stays empty until one of them
            // has opened the channel.
            get 
            {
                if (_appPortName == null)
                {
                    return string.Empty;
                }
                else
                {
                    // The index is appended as two uppercase hex digits: name "App" with index 10
                    // gives "App0A", and index 1 gives "App01".
                    return _appPortName + _appPortIndex.ToString("X2");
                }
            }
        }

        /// <summary>
        /// チャネルを登録解除する
        /// </summary>
        public static void UnRegisterChannel()
        {
            // Does nothing unless both a name and a channel were recorded, so a second call is
            // harmless.
            if (_appPortName != null && _ipcChannel != null)
            {
                // The index is released in the registry first, then the channel is unregistered
                // from remoting.
                ChannelRegistry.UnRegisterAppPortIndex(_appPortName, _appPortIndex);
                ChannelServices.UnregisterChannel(_ipcChannel);
                _ipcChannel = null;
                _appPortIndex = 0;
                // Clearing the name lets the next Start or Connect in this process open a fresh
                // channel instead of reusing the old one.
                _appPortName = null;
            }
        }

        #region ポートの登録/開放

        /// <summary>
        /// アプリケーションが使用可能なポート番号を取得する
        /// </summary>
        /// <param name="appPortName"></param>
        /// <returns></returns>
        public static byte GetNewAppPortIndex(string appPortName)
        {
            // CreateSubKey opens the key or creates it, so the first call on a machine also works.
            RegistryKey pathKey = Registry.CurrentUser.CreateSubKey(_CHANNEL_PORT_KEYNAME);
            try
            {
                //指定したアプリケーションポートが一度も登録されていない場合は1を返す
                //既に登録されていた場合は登録されているポートに無く、
                //連続した部分の後方を使用するポートとして返す（1-3が使用されていたら4）
                object value = pathKey.GetValue(appPortName);
                if (value == null)
                {
                    return 1;
                }
                else
                {
                    // A value of another type makes this cast throw, which the catch below turns
                    // into 0.
                    byte[] indexes = (byte[])value;
                    List<byte> list = new List<byte>(indexes);
                    // Sorting a copy lets the scan find the lowest gap: stored {4,1,2} becomes
                    // {1,2,4}; index goes 1, 2, then meets 4 while expecting 3 and returns 3.
                    list.Sort();
                    byte index = 1;
                    foreach (byte b in list)
                    {
                        if (b != index)
                        {
                            return index;
                        }
                        index++;
                    }
                    // Reached when the stored indexes run 1..n without a gap, e.g. {1,2,3} returns
                    // 4.
                    return index;
                }
            }
            catch
            {
                // Any failure yields 0, which is not an index the scan starts from.
                return 0;
            }
            finally
            {
                // Runs on every return path, including the early returns inside the loop.
                pathKey.Close();
            }
        }

        /// <summary>
        /// アプリケーションポートを登録する
        /// </summary>
        /// <param name="appPortName"></param>
        /// <param name="index"></param>
        public static void RegisterAppPortIndex(string appPortName, byte index)
        {
            RegistryKey pathKey = Registry.CurrentUser.CreateSubKey(_CHANNEL_PORT_KEYNAME);
            try
            {
                // The new index is appended at the end without sorting; GetNewAppPortIndex sorts
                // its own copy when reading.
                object value = pathKey.GetValue(appPortName);
                if (value == null)
                {
                    byte[] indexes = new byte[] { index };
                    pathKey.SetValue(appPortName, indexes);
                }
                else
                {
                    byte[] src = (byte[])value;
                    // The registry array cannot grow in place, so a one-longer copy is written
                    // back.
                    byte[] indexes = new byte[src.Length + 1];
                    Array.Copy(src, indexes, src.Length);
                    indexes[src.Length] = index;
                    pathKey.SetValue(appPortName, indexes);
                }
            }
            finally
            {
                pathKey.Close();
            }
        }

        /// <summary>
        /// アプリケーションポートを登録解除する
        /// </summary>
        /// <param name="appPortName"></param>
        /// <param name="index"></param>
        public static void UnRegisterAppPortIndex(string appPortName, byte index)
        {
            RegistryKey pathKey = Registry.CurrentUser.CreateSubKey(_CHANNEL_PORT_KEYNAME);
            try
            {
                object value = pathKey.GetValue(appPortName);
                if (value != null)
                {
                    byte[] src = (byte[])value;
                    List<byte> list = new List<byte>(src);
                    // List.Remove drops only the first matching entry; if the index is absent,
                    // removed is false and the registry is left untouched.
                    bool removed = list.Remove(index);
                    if (removed && list.Count > 0)
                    {
                        pathKey.SetValue(appPortName, list.ToArray());
                        list.Clear();
                    }
                    else if (removed && list.Count == 0)
                    {
                        // The value is deleted once the last index goes, so the next
                        // GetNewAppPortIndex sees null and returns 1.
                        pathKey.DeleteValue(appPortName);
                    }
                }
            }
            finally
            {
                pathKey.Close();
            }
        }

        /// <summary>
        /// プロセス間通信ポートを登録する
        /// </summary>
        /// <param name="interProcessName"></param>
        /// <param name="serverPort"></param>
        /// <param name="appPortName"></param>
        /// <param name="index"></param>
        public static void RegisterInterProcessPort(string interProcessName, bool serverPort, string appPortName, byte index)
        {
            // Each inter-process name gets its own subkey, holding separate server and client
            // lists.
            string subKey = _CHANNEL_INTERPROCESS_KEYNAME + interProcessName;
            RegistryKey pathKey = Registry.CurrentUser.CreateSubKey(subKey);
            string parameterName;
            if(serverPort)
            {
                parameterName = _CHANNEL_SERVERPORT_ENTRYNAME;
            }
            else
            {
                parameterName = _CHANNEL_CLIENTPORT_ENTRYNAME;
            }
            // Built in the same way as PortName, so a later UnRegisterInterProcessPort given
            // PortName finds this exact string.
            string portName = appPortName + index.ToString("X2");
            try
            {
                object value = pathKey.GetValue(parameterName);
                if (value == null)
                {
                    string[] names = new string[]{portName};
                    pathKey.SetValue(parameterName, names);
                }
                else
                {
                    string[] srcAry = (string[])value;
                    // An already listed name returns early, so registering the same port twice
                    // leaves a single entry.
                    foreach (string sName in srcAry)
                    {
                        if (sName.Equals(portName))
                        {
                            return;
                        }
                    }
                    // Appends the new name at the end of a one-longer copy of the stored list.
                    string[] names = new string[srcAry.Length + 1];
                    Array.Copy(srcAry, names, srcAry.Length);
                    names[srcAry.Length] = portName;
                    pathKey.SetValue(parameterName, names);
                }
            }
            finally
            {
                pathKey.Close();
            }
        }

        /// <summary>
        /// プロセス間通信ポートを登録解除する
        /// </summary>
        /// <param name="interProcessName"></param>
        /// <param name="serverPort"></param>
        /// <param name="portName"></param>
        public static void UnRegisterInterProcessPort(string interProcessName, bool serverPort, string portName)
        {
            string subKey = _CHANNEL_INTERPROCESS_KEYNAME + interProcessName;
            RegistryKey pathKey = Registry.CurrentUser.CreateSubKey(subKey);
            string parameterName;
            if(serverPort)
            {
                parameterName = _CHANNEL_SERVERPORT_ENTRYNAME;
            }
            else
            {
                parameterName = _CHANNEL_CLIENTPORT_ENTRYNAME;
            }
            try
            {
                object value = pathKey.GetValue(parameterName);
                if (value != null)
                {
                    string[] srcAry = (string[])value;
                    List<string> list = new List<string>(srcAry);
                    // The name must match a stored string exactly; for example "App01" does not
                    // remove "App1".
                    bool removed = list.Remove(portName);
                    if (removed && list.Count > 0)
                    {
                        pathKey.SetValue(parameterName, list.ToArray());
                        list.Clear();
                    }
                    else if (removed && list.Count == 0)
                    {
                        // The value is deleted once empty, so RegisteredPortNames then returns an
                        // empty array.
                        pathKey.DeleteValue(parameterName);
                    }
                }
            }
            finally
            {
                pathKey.Close();
            }
        }

        /// <summary>
        /// 指定したプロセス間名通信とサーバ／クライアントのポート名リストを取得する
        /// </summary>
        /// <param name="interProcessName"></param>
        /// <param name="serverPort"></param>
        /// <returns></returns>
        public static string[] RegisteredPortNames(string interProcessName, bool serverPort)
        {
            string subKey = _CHANNEL_INTERPROCESS_KEYNAME + interProcessName;
            string parameterName;
            if(serverPort)
            {
                parameterName = _CHANNEL_SERVERPORT_ENTRYNAME;
            }
            else
            {
                parameterName = _CHANNEL_CLIENTPORT_ENTRYNAME;
            }
            // CreateSubKey is used even for this read, so asking for an unknown inter-process name
            // leaves an empty subkey behind.
            RegistryKey pathKey = Registry.CurrentUser.CreateSubKey(subKey);
            try
            {
                object value = pathKey.GetValue(parameterName);
                if (value == null)
                {
                    // An empty array instead of null lets callers loop over the result without a
                    // check.
                    return new string[0];
                }
                else
                {
                    // There is no catch here: a value of another type throws after the finally
                    // closes the key.
                    return (string[])value;
                }
            }
            finally
            {
                pathKey.Close();
            }
        }

        #endregion
    }
}
