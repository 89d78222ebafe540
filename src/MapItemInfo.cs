/*
 * Holds one map entry. The constructor sets indexes i and j, a map maximum and a name, while the
 * save URL and manager key are set separately.
 */
using UnityEngine;

/// <summary>
/// 地图信息类
/// </summary>
public class MapItemInfo
{

	public MapItemInfo(int i,int j,int mapMax,string mapName){
		this.i = i;
		this.j = j;
		this.mapMax = mapMax;
		this.mapName = mapName;
	}

	public MapItemInfo(){

	}

	public int i { get; set; }

	public int j { get; set; }

	public int mapMax { get; set; }

	public string mapName { get; set; }

	public string saveurl { get; set; }

	public string mapManagerKey { get; set; }
}
