/*
 * Holds the anchor object of the dungeon countdown panel.
 */
using UnityEngine;

// 副本倒计时面板
public class FBCOUNTTIME : MonoBehaviour
{
	public GameObject TimeAnchor;
}
