/*
 * Holds a player, an effects array and a matrix. DestroyTheEnd drops both references, and Render
 * draws nothing.
 */
using UnityEngine;

public class DisplayPartState : MonoBehaviour
{
	public object[] mEffects;

	public DisplayObjectPlayer mPlayer;

	public Matrix4x4 mMat = default(Matrix4x4);

	public DisplayPartState (DisplayObjectPlayer avatar)
	{
		mPlayer = avatar;
	} 
	
	public void DestroyTheEnd ()
	{
		mPlayer = null;
		mEffects = null;
	} 
	
	public void Render (Texture2D dest, int sx, int sy)
	{}
}
