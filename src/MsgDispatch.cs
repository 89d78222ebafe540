/*
 * Keeps a static map from message code to handler list. AddListener creates the list on first use
 * and skips a handler already registered, and Init drops every registration.
 */
using System.Collections.Generic;

namespace AFEngine
{
    /// <summary>A static event hub: listeners by message code; Dispatch calls them in order (main thread only).</summary>
    public class MsgDispatch
    {
        static Dictionary<int, List<System.Action<object>>> mListeners = new Dictionary<int, List<System.Action<object>>>();

        public static void Init()
        {
            mListeners.Clear();
        }

        public static void AddListener(int msg, System.Action<object> handler)
        {
            if (!mListeners.ContainsKey(msg)) mListeners[msg] = new List<System.Action<object>>();
            if (!mListeners[msg].Contains(handler)) mListeners[msg].Add(handler);
        }

        public static void RemoveListener(int msg, System.Action<object> handler)
        {
            // An unknown code or handler is a no-op, and an emptied list stays in the map.
            if (mListeners.ContainsKey(msg)) mListeners[msg].Remove(handler);
        }

        public static void Dispatch(int msg, object param)
        {
            if (!mListeners.ContainsKey(msg)) return;
            // Looping over a ToArray copy lets a handler add or remove listeners for this code
            // mid-dispatch; a handler removed during the loop is still called this time.
            foreach (System.Action<object> h in mListeners[msg].ToArray()) h(param);
        }
    }
}
