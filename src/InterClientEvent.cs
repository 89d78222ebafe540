using InterSource;
using UnityEngine;

namespace InterMsg
{
    /// <summary>Events that the client raises for the scene itself.</summary>
    public class InterClientEvent
    {
        /// <summary>The main character reached where it was sent: queues CMD_MOTION_GOTO_END to GameMsgReceive.</summary>
        public static void Call_PLAYER_GOTO_END(object param)
        {
            Msgparam msg = new Msgparam();
            msg.msgType = (int)_NET_UI_CMD.CMD_MOTION_GOTO_END;
            msg.param = param;
            Global.mGameReceive.GetComponent<GameMsgReceive>().interTogame(msg);
        }
    }
}
