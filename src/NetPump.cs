using System.Collections.Generic;
using UnityEngine;

namespace InterSource
{
    /// <summary>Runs on the main thread what the network thread posts (uiToui messages, MsgDispatch calls), and
    /// ticks the client. InterClient.TheInit adds it to the UI root.</summary>
    public class NetPump : MonoBehaviour
    {
        static readonly Queue<System.Action> mQueue = new Queue<System.Action>();

        public static void Post(System.Action a)
        {
            lock (mQueue) mQueue.Enqueue(a);
        }

        void Update()
        {
            System.Action[] todo;
            lock (mQueue)
            {
                todo = mQueue.ToArray();
                mQueue.Clear();
            }
            foreach (System.Action a in todo) a();
            if (Global.mInterClient != null) Global.mInterClient.Tick();
        }
    }
}
