// 按技能消息建特效; 施法者不在地图上则没有
public class DisplayEffectFactory
{
	public static DisplayEffect BuildEffect (Eff eff)
	{
		if (DisplayMap.mLayerMid == null) {
			return null;
		}
		DisplayPixesObject owner = DisplayMap.mLayerMid.find_object (eff.ownerID);
		if (owner == null) {
			return null;
		}
		// The target lookup may return null; the effect is still returned, and start then skips
		// the flight.
		return new DisplayEffect (eff, owner, DisplayMap.mLayerMid.find_object (eff.paramID));
	}
}
