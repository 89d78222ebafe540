/*
 * Shows a mm:ss countdown for one window and reports when it ends. ActivityController.CountDown
 * passes the remaining seconds to GetTime. Update then advances counttime with unscaled time, and
 * every half second it recolours and rewrites the label. At zero it clears the label, hides bg and
 * sets isFinishCountDown, which ActivityController.ZXJLMovies checks before it lights badge 112.
 */
using UnityEngine;

public class CountDown : MonoBehaviour {

    public UILabel label;
    public GameObject bg;
    int delay = 0;
    float startTime;
    float useTime = 0;
    float counttime = 0;
    int lefttime = 0;
    int min = 0;
    int sec = 0;
    string displaymin;
    string displaysec;
    float dealtime = 0;
    int winId;
    ActivityController ac;
    public bool isFinishCountDown = false;
	// Use this for initialization
	void Start () {
        label.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
       
        if (delay > 0) {
            counttime += Time.unscaledDeltaTime;
            dealtime += Time.unscaledDeltaTime;
            if (dealtime >= 0.5f) {
                dealtime = 0;
                // Example: delay 125 and counttime 5.3 give lefttime 120, shown as "02:00", with
                // colour index 5 % 7 = 5.
                if (delay >= (int)counttime) {
                    switch ((int)counttime % 7) {
                        case 0: label.color = new Color32(255, 0, 0, 255);
                            break;
                        case 1: label.color = new Color32(255, 102, 0, 255);
                            break;
                        case 2: label.color = new Color32(12, 0, 255, 255);
                            break;
                        case 3: label.color = new Color32(255, 0, 240, 255);
                            break;
                        case 4: label.color = new Color32(252, 255, 0, 255);
                            break;
                        case 5: label.color = new Color32(0, 255, 0, 255);
                            break;
                       case 6 : label.color = new Color32(0, 255, 222, 255);
                            break;
                      }
                      lefttime = delay - (int)counttime;
                      min = lefttime / 60;
                      sec = lefttime % 60;

                      if (min < 10) {
                          displaymin = "0" + min;
                      } else {
                          displaymin = min.ToString();
                      }

                      if (sec < 10) {
                          displaysec = "0" + sec;
                      } else {
                          displaysec = sec.ToString();

                      }
                      label.text = displaymin + ":" + displaysec;
                      // The end is caught only when lefttime is exactly 0, that is, on the check
                      // where whole counttime equals delay.
                      if (min == 0 && sec == 0) {
                          label.text = string.Empty;
                          delay = 0;
                          isFinishCountDown = true;
                          bg.SetActive(false);
                      }

                  }
               }
          } else if (delay < 0) {
              label.text = string.Empty;
              delay = 0;
              isFinishCountDown = true;
              bg.SetActive(false);
          }
	}
	
	/// <summary>
	/// A positive time shows bg and clears badge 112 through ac.deleteMovies, and the counters
	/// restart, so a new call replaces a running countdown. A time of 0 leaves isFinishCountDown
	/// false, because Update acts only on a nonzero delay.
	/// </summary>
	public void GetTime(int time,int id, ActivityController ac){
        delay = time;
        winId = id;
        this.ac = ac;
        if (delay > 0) {
            bg.SetActive(true);
            ac.deleteMovies();
        }
        useTime = 0;
        counttime = 0;
        dealtime = 0;
        isFinishCountDown = false;
	}
}
