// 角色的动作 (ePlayerState) 和方向 (0 上, 顺时针到 7 左上)
public class DisplayGameObject
{
	public int Action = (int)ePlayerState.STATE_STAND;

	public int Direction;
}
