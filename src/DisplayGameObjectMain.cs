// 主角的动作和方向
public class DisplayGameObjectMain : DisplayGameObject
{
}
