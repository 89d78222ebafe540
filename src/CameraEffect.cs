/*
 * Setting Out records the current main character. Once DisplayMap.mTarget becomes a different
 * non-null object, showLoading clears and any delayed NPC sound plays once at NpcPos.
 */
using UnityEngine;

// 游戏摄像机的切换地图效果: Out 开始加载画面, 新主角出现时结束, 然后播放延后的 NPC 声音
public class CameraEffect : MonoBehaviour
{
	public bool Out;

	public bool showLoading;

	public bool DelyPlayNpcSound;

	public string NpcName = string.Empty;

	public Vector3 NpcPos;

	private DisplayObjectPlayer mOldTarget;

	void Update ()
	{
		if (Out) {
			Out = false;
			showLoading = true;
			mOldTarget = DisplayMap.mTarget;
		}
		if (showLoading && DisplayMap.mTarget != null && DisplayMap.mTarget != mOldTarget) {
			showLoading = false;
			if (DelyPlayNpcSound) {
				DelyPlayNpcSound = false;
				XmlDataParse.mInstance.PlayNpcSound (NpcName, NpcPos);
			}
		}
	}
}
