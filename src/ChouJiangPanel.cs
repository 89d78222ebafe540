/*
 * Lottery panel component; it only declares the share-result callback type.
 */
using UnityEngine;

//抽奖面板
public class ChouJiangPanel : MonoBehaviour
{
    public delegate void ShareCallBack(bool success);//分享结果
}
