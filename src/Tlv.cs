using System.IO;
using System.Text;

namespace InterMsg.TLV
{
    /// <summary>The frames between InterClient and the game server: int32 type, int32 length (little-endian),
    /// then that many bytes of UTF-8 JSON. Types below 100 are requests, from 100 on answers and pushes.</summary>
    public class Tlv
    {
        /// <summary>
        /// Both ends read these numbers, so changing one breaks the exchange with the server.
        /// </summary>
        public const int AUTH = 1, LIST_CHAR = 2, CREATE_CHAR = 3, DELETE_CHAR = 4, ENTER_GAME = 5, BAG_USE_ITEM = 6,
            USE_SKILL = 7, NPC_TALK = 8, ICON_TALK = 9, PLAYER_TALK = 10, NPC_BUY = 11, VCOIN_SHOP_LIST = 12, PICK_UP = 13,
            GET_VIPINFO = 14, REQ_TO_DRAW = 15, REQ_TO_BUY_VIP = 16, GEM_FUSION = 17, OPEN_MAIL = 18,
            COUNTDOWN_FINISH = 19, GET_ITEM_DESP = 20;

        public const int A_AUTH = 101, A_CHAR_LIST = 102, A_DELETE_CHAR = 103, A_MAIN_CHAR = 104, A_ENTER_MAP = 105,
            A_ITEM_DEFS = 106, A_ITEMS = 107, A_GHOST = 108, A_BYE = 109, A_MOVE = 110, A_HP = 111, A_SET = 112,
            A_BUFF = 113, A_CHAT = 114, A_TALK = 115, A_ALERT = 116, A_VIP = 117, A_SHOP = 118, A_USE_SKILL = 119;
        public const int A_TIP = 130;//提示横幅 {code,text}: 装备提示 4870, 任务提示 4872
        public const int LOOK_PLAYER = 40, A_WINDOWS = 140, A_PLAYER_INFO = 141;//玩家与充值面板
        public const int A_SKILL = 170, A_BADGE = 171, A_KILLING = 172;//学会技能 {mTypeID,mLevel}; 活动红点 {id,num}; 技能结果 {skill,param}
        public const int A_HIT = 120, A_DIE = 121, A_RELIVE = 122, A_MODE = 123, A_EXIT = 124, A_SAFE = 125, A_TITLE = 126,
            A_NPC = 127, A_PATH = 128;
        public const int A_IDLE = 190, A_TURN = 191, A_USE_SKILL_EX = 192, A_PK_STATE = 193, A_MOTION_CHANGE = 194, A_BACK_POS = 195,
            A_GOTO_OK = 196, A_ITEM_TALK = 197, A_MOUNT = 198, A_NAME_CHANGE = 199;//站立, 转向, 技能特效, PK状态, 位置校正, 拉回, 到达, 物品任务, 坐骑显示, 改名
        public const int A_OFFLINE = 180, A_SIHUO = 181, A_XSHD = 182, A_JIHUO = 183;//倒计时 {time}: 离线挂机, 私活, 限时活动; 激活码兑换入口 {show}

        public static void Write(Stream s, int type, byte[] body)
        {
            // The writer is not disposed, because disposing a BinaryWriter closes the caller's
            // stream.
            BinaryWriter w = new BinaryWriter(s);
            // Both ints are little-endian: type 5 with a 2-byte body gives 05 00 00 00 02 00 00
            // 00, then the body.
            w.Write(type);
            w.Write(body.Length);
            w.Write(body);
            w.Flush();
        }

        /// <summary>Reads one frame; false at the end of the stream.</summary>
        public static bool Read(BinaryReader r, out int type, out string body)
        {
            body = null;
            int len;
            // A stream that ends inside the 8-byte header is also treated as the end; type is set
            // only to fill the out parameter.
            try { type = r.ReadInt32(); len = r.ReadInt32(); }
            catch (EndOfStreamException) { type = 0; return false; }
            // A negative length ends reading rather than being passed to ReadBytes.
            if (len < 0) return false;
            byte[] b = r.ReadBytes(len);
            // ReadBytes returns fewer bytes at end of stream instead of throwing, so a short body
            // also counts as the end.
            if (b.Length < len) return false;
            // body is null on every false return.
            body = Encoding.UTF8.GetString(b);
            return true;
        }
    }
}
