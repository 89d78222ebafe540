// 地图物体类型 (InterGhost.mType / DisplayPixesObject.mObjectType)
public enum PlayerType
{
	OBJ_TYPE_NPC = 500,
	OBJ_TYPE_HUMAN = 501,
	OBJ_TYPE_MONSTER = 502,
	OBJ_TYPE_ITEM = 503,
	OBJ_TYPE_SLAVE = 504,
	OBJ_TYPE_SLAVE2 = 505,
	OBJ_TYPE_ROBOT = 506,
	/// <summary>
	/// ToolsPlantLoader casts this value to int and compares it with InterGhost.mType to find
	/// collectible objects.
	/// </summary>
	OBJ_TYPE_PLANT = 507
}
