// 地图格子的像素大小
public class GameMap
{
	/// <summary>
	/// Tiles are 48 pixels wide and 32 pixels tall.
	/// </summary>
	public static int TileWidth = 48;

	public static int TileHeight = 32;
}
