/*
 * Stacks the labels above a player's head. AdjustTitle starts from mPlayerTitlePos, sets the
 * depth, raises everything for a mount, and places the name and VIP icon. It then places the HP
 * text and bar, and the medal beside the name. Next it walks upward through gang name, star, title
 * tags 0 or 1, first-combat effect, YuanShen, ZhanShen title and title tag 2. Each object present
 * is placed, and titlepos.y is raised past it. Headgear objects are looked up by key in
 * headgearText, and HP pieces by name in HpText.
 */
using System;
using UnityEngine;

public class TitleSorter{
	// 标题排序
	public static void  AdjustTitle(DisplayObjectPlayer player, uint mParam) {
		Vector3 titlepos = player.mPlayerTitlePos;
		if (player.HideObj) {
			// Hidden players keep their labels at -0.005, and all others use -100.
			titlepos.z = -0.005f;
		} else {
			titlepos.z = -100.0f;
		}
		//姓名偏移
		if(player.IsOnMount()){
			// Mounted players get every label raised by 29.
			titlepos.y += 29.0f;
		}

		// Only these object types reposition the name and VIP icon, which go 23 below the base
		// height.
		if (player.mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN || player.mObjectType == 999 || player.mObjectType == (int)PlayerType.OBJ_TYPE_SLAVE2||player.mObjectType == (int)PlayerType.OBJ_TYPE_MONSTER||player.mObjectType == (int)PlayerType.OBJ_TYPE_SLAVE) {
			if (player.mTextName != null) {
				player.mTextName.transform.localPosition = new Vector3 (player.mTextName.transform.localPosition.x, titlepos.y-23.0f, titlepos.z);
			}
			if (player.VipSprite != null) {
				player.VipSprite.transform.localPosition = new Vector3 (player.mTextName.width * 0.5f * player.mTextName.transform.localScale.x + player.mTextName.transform.localPosition.x, titlepos.y-23.0f, player.VipSprite.transform.localPosition.z);
			}
		}

		// The HP pieces are placed before the gang name moves below, so the bar reads the gang
		// name position left by the previous call.
		ShowHPBar (player);

		if (player.MedalSprite.gameObject.activeSelf) {
			if (player.mTextName != null) {
				player.MedalSprite.transform.localPosition = new Vector3 (player.mTextName.width * 0.5f * player.mTextName.transform.localScale.x + player.mTextName.transform.localPosition.x, player.mTextName.transform.localPosition.y, player.mTextName.transform.localPosition.z - 0.001f);
			}
		}
		//帮派
		if (IsGangsNameActive (player)) {
			GameObject gangs = GetGangsNameObj (player);
			// Each block raises titlepos.y past itself. Starting from y 50, the gang name lands at
			// 47 and leaves 61, and a star then lands at 81 and leaves 91.
			titlepos.y -= 3.0f;
			gangs.transform.localPosition = titlepos;
			titlepos.y += 14.0f;
		}

		if (player.isSetStar) {
			titlepos.y += 20.0f;
			player.setStar.transform.localPosition = titlepos;
			titlepos.y += 10.0f;
		}

		// Tags 0 and 1 place the title below the first-combat effect, and tag 2 places it above
		// the ZhanShen title. Any other value, including -1, skips the title.
		string titleTag = GetTitleTag (player);
		if (titleTag.Equals ("0") || titleTag.Equals ("1")) {
			GameObject title = GetTitleObj (player);
			titlepos.y += 21.0f;
			title.transform.localPosition = titlepos;
			titlepos.y += 10.0f;
		}

		if  (HasFirstCombatEffect (player)) {
			GameObject take_first = GetFirstCombatEffectObj (player);
			titlepos.y += 20.0f;
			take_first.transform.localPosition = titlepos;
			titlepos.y += 10.0f;
		}

		//添加元神名称显示
		if (IsYuanShenActive (player)) {
			GameObject yuanshen = GetYuanShenObj (player);
			titlepos.y += 20.0f;
			yuanshen.transform.localPosition = titlepos;
			titlepos.y += 10.0f;
		}

		Transform zhanShenTitle = null;
		// The shared ZhanShen title is used when mParam matches ZhanShenID. Otherwise the player's
		// own special title is used, if there is one.
		if (mParam == GameMsgReceive.ZhanShenID && GameMsgReceive.ZhanShenTitle != null) {
			zhanShenTitle = GameMsgReceive.ZhanShenTitle.transform;
		} else if (player.mZhanShenSpecialTitle != null) {
			zhanShenTitle = player.mZhanShenSpecialTitle.transform;
		}
		if (zhanShenTitle != null) {
			titlepos.y += 21.0f;
			zhanShenTitle.localPosition = titlepos;
			titlepos.y += 10.0f;
		}

		if (titleTag.Equals ("2")) {
			GameObject title = GetTitleObj (player);
			titlepos.y += 21.0f;
			title.transform.localPosition = titlepos;
			titlepos.y += 10.0f;
		}

	}

	private static bool IsGangsNameActive(DisplayObjectPlayer player){
		if (player.headgearText.ContainsKey("gangsName")) {
			return true;
		}
		return false;
	}

	private static GameObject GetGangsNameObj(DisplayObjectPlayer player){
		if (!player.headgearText.ContainsKey("gangsName")) {
			return null;
		}
		return player.headgearText ["gangsName"];
	}

	private static string GetTitleTag(DisplayObjectPlayer player){
		// -1 is returned when the player has no title object or no ghost entry, and it matches
		// neither title branch.
		string titleNamePrefix = "-1";
		if (GetTitleObj (player) == null) {
			return titleNamePrefix;
		}
		lock (Global.mInterClient.mMap.mGhosts) {
			if(Global.mInterClient.mMap.mGhosts.ContainsKey(player.mParam.ToString()))
			{
				titleNamePrefix = Global.mInterClient.mMap.mGhosts[player.mParam.ToString()].mNamePre;
			}
		}
		return titleNamePrefix;
	}

	private static GameObject GetTitleObj(DisplayObjectPlayer player){
		if (!player.headgearText.ContainsKey("title")) {
			return null;
		}
		return player.headgearText ["title"];
	}

	private static GameObject GetFirstCombatEffectObj(DisplayObjectPlayer player){
		if (!player.headgearText.ContainsKey ("firstCombatEffect")) {
			return null;
		}
		return player.headgearText ["firstCombatEffect"];
	}

	private static bool HasFirstCombatEffect(DisplayObjectPlayer player){
		return player.headgearText.ContainsKey ("firstCombatEffect");
	}

	private static bool IsYuanShenActive(DisplayObjectPlayer player){
		return player.headgearText.ContainsKey ("YuanShenLevel");
	}

	private static GameObject GetYuanShenObj(DisplayObjectPlayer player){
		if (!player.headgearText.ContainsKey ("YuanShenLevel")) {
			return null;
		}
		return player.headgearText ["YuanShenLevel"];
	}

	private static Transform GetHpBarTransform(DisplayObjectPlayer player){
		// Returns the first HpText entry named HPBar, or null if there is none.
		for (int i = 0; i < player.HpText.Count; i++) {
			if (player.HpText [i].name == "HPBar") {
				return player.HpText [i].transform;
			}
		}
		return null;
	}

	private static void ShowHPBar(DisplayObjectPlayer player){
		
		for (int i = 0; i < player.HpText.Count; i++) {
			// HP text sits at x 25.6, 15 above the HPBar. If HP comes first in the list, it reads
			// the bar's position before this loop moves the bar.
			if(player.HpText[i].name == "HP"  && player.HpText[i].activeSelf)
			{
				Vector3 pos = player.mTextName.transform.localPosition;
				pos.x = 25.6f;
				pos.y = GetHpBarTransform(player).localPosition.y + 15.0f;
				player.HpText [i].transform.localPosition = pos;
			}
			else if(player.HpText[i].name.Equals("HPBar") && player.HpText[i].activeSelf)
			{
				// The bar sits at x -32.44, 20 above the name, or 15 above the gang name when one
				// exists.
				Vector3 pos = player.mTextName.transform.localPosition;
				pos.x = -32.44f;
				pos.y += 20.0f;
				if(IsGangsNameActive(player)){
					pos.y = GetGangsNameObj(player).transform.localPosition.y+15.0f;
				}
				player.HpText [i].transform.localPosition = pos;
			}
		}
	}
}
