// UI→场景 (uiTogame) 与 场景→UI (uiToui) 的消息码; 与 uiToui 的其它编号不重叠
public enum UIMsgDef
{
    UI_REG = 0,
    UI_ATTACK = 257,
    UI_DIE = 258,
    UI_IDLE = 259,
    UI_MAGIC = 260,
    UI_RUN = 261,
    UI_WALK = 262,
    UI_GAME_LOGIN_AGAIN = 263,
    UI_GAME_LOGOUT = 264,
    UI_GAME_PLAY_EFFECT = 265,
    UI_GAMETABLE = 266,
    UI_MSG_HP_MP_CHANGED = 267,
    UI_SKILL_UPDATE = 268,
    UI_MSG_ME_ATTACK_INJURY = 269,
    UI_MSG_ME_NEEDRELIVE = 270,
    UI_MSG_ME_RELIVE_SUCCESS = 271,
}
