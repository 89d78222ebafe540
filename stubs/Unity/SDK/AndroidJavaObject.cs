// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject over the platform SDK (com.brivania.library.AFSDK):
// keeps the SDK's values and answers sign-in and charges by SendMessage to "AF_Recieve" on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Calls a static SDK method: globalSetValue(key, value) stores, globalInit does nothing, AF_Init, AF_Login
        /// and AF_Charge are answered through AF_Recieve, AF_EnterUserCenter shows (logs) the user centre, the charge and the game
        /// events (AF_OnChoosedServer, AF_OnEnterGame) are logged; any other call does nothing.</summary>
        public void CallStatic(string methodName, params object[] args) { AFSDK.Call(methodName, args); }

        /// <summary>Calls a static SDK method with a result: globalGetValue(key) gives the stored value of key,
        /// A_GetBattery the setting sdk.A_GetBattery, any other method the value stored under its own name (null when there is none).</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object v = AFSDK.Call(methodName, args);
            return v == null ? default(T) : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }
    }

    /// <summary>The SDK's side: its values, and the answers it sends back to the game.</summary>
    static class AFSDK
    {
        static Dictionary<string, string> values;
        static readonly Queue<KeyValuePair<string, string>> answers = new Queue<KeyValuePair<string, string>>();
        static AFSDKDelivery delivery;

        static string Setting(string key, string fallback)
        {
            return Application.Settings.TryGetValue(key, out var v) ? v : fallback;
        }

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            values["Channel"] = "local_android";
            values["Sdk"] = "local";
            values["Client_Url"] = "http://" + Setting("serverIp", "127.0.0.1") + ":" + Setting("httpPort", "80") + "/pay";
            foreach (var s in Application.Settings)
                if (s.Key.StartsWith("sdk.")) values[s.Key.Substring(4)] = s.Value;
            return values;
        }

        internal static object Call(string method, object[] args)
        {
            var vals = Values();
            string v;
            switch (method)
            {
                case "globalSetValue": vals[(string)args[0]] = (string)args[1]; return null;
                case "globalGetValue": return vals.TryGetValue((string)args[0], out v) ? v : null;
                case "AF_Init": Answer("U3D_InitResult", "true"); return null;
                case "AF_Login": Answer("U3D_LoginResult", Setting("account", "player1")); return null;
                case "AF_Charge":
                    Debug.Log("SDK: charge of " + vals["Game_Charge_CoinNum"] + " coins for " + vals["Game_Charge_Money"] + " fen, order " + vals["Game_Charge_Cpid"] + ": unpaid");
                    Answer("U3D_PayResult", "false"); return null;
                case "AF_OnChoosedServer": Debug.Log("SDK: server chosen: " + vals["Game_Server_Id"] + " " + vals["Game_Server_Name"]); return null;
                case "AF_OnEnterGame": Debug.Log("SDK: game entered on server " + vals["Game_Server_Id"] + " by " + vals["Game_Role_Name"] + " level " + vals["Game_Role_Level"]); return null;
                case "A_GetBattery": return Setting("sdk.A_GetBattery", null); // the battery percentage, read each time as it changes
                case "AF_EnterUserCenter": Debug.Log("SDK: user centre of account " + Setting("account", "player1")); return null;
            }
            return vals.TryGetValue(method, out v) ? v : null;
        }

        // Answered on the next frame, so that the answer does not re-enter the caller.
        static void Answer(string method, string param)
        {
            answers.Enqueue(new KeyValuePair<string, string>(method, param));
            if (delivery == null) delivery = new GameObject("AFSDK").AddComponent<AFSDKDelivery>();
        }

        internal static void Deliver()
        {
            while (answers.Count > 0)
            {
                var a = answers.Dequeue();
                var receiver = GameObject.Find("AF_Recieve");
                if (receiver != null) receiver.SendMessage(a.Key, a.Value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>Sends the SDK's queued answers, one frame after they were made.</summary>
    class AFSDKDelivery : MonoBehaviour
    {
        void Update() { AFSDK.Deliver(); }
    }
}
