/*
 * Stores an InterClient and the main player object given to the constructor, and DestroyTheEnd
 * clears both. The private walk, run and turn handlers have empty bodies.
 */
using UnityEngine;
using InterMsg;

public class DisplaySender : MonoBehaviour
{
	private DisplayGameObjectMain mPlayer;

	private InterClient mInterClient;
	

	private int checktimes;

	private int checkx;

	private int checky;
	
	public DisplaySender (InterClient ic, DisplayGameObjectMain avatar)
	{
		mInterClient = ic;
		mPlayer = avatar;
	} 
	
	public void DestroyTheEnd ()
	{
		mPlayer = null;
		mInterClient = null;
	}
	
	private void processPlayerWalk ()
	{}
	
	private void processPlayerSlowWalk ()
	{} 
	
	private void processPlayerRun ()
	{}
	
	private void processPlayerTurn ()
	{}
}
