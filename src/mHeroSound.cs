using UnityEngine;

// 主角受伤/死亡音效: PlaySound(id) 播放 Audio/id
public class mHeroSound : SkillSound
{
}
