/*
 * Plays the sprite frames attack-12_1 to attack-12_4, one every 0.08 s, for five loops, then hides
 * the sprite for 3 s and repeats. It uses unscaled time, so a time scale of 0 does not stop it.
 */
using UnityEngine;

public class ActivityMovies : MonoBehaviour {

	bool isMovies;
	public UISprite sp;
	float moviesTime;
	int ringCount=0;
	int count=1;
	float stopTime=0;
	// Use this for initialization
	void Start () {
		isMovies = true;
		// Integer Random.Range excludes its max, so the first loop starts on a random frame from 1
		// to 4 and may be shorter.
		count = Random.Range(1,5);
	}
	
	void FixedUpdate () {
		if(isMovies){
			moviesTime+=Time.unscaledDeltaTime;
			if(moviesTime>0.08f){
				moviesTime = 0;
				sp.spriteName = "attack-12_" + count.ToString();
				count++;
				// Reaching frame 5 ends a loop, and the fifth loop hides the sprite.
				if(count>=5){
					ringCount++;
					if(ringCount==5){
						isMovies = false;
						sp.enabled = false;
					}else{
						count = 1;
					}
				}
			}
		}else{
			stopTime+=Time.unscaledDeltaTime;
			if(stopTime>=3){
				ringCount = 0;
				stopTime = 0;
				isMovies = true;
				count = 1;
				sp.enabled = true;
			}
		}
	}
}
