using UnityEngine;

public class ShowFPS : MonoBehaviour {
	
	// Attach this to any object to make a frames/second indicator.
	//
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.
	
	public  float updateInterval = 0.5F;
	
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private UILabel label;

	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
		timeleft = updateInterval;
	}

	// Update is called once per frame
	void Update () {
		timeleft -= Time.deltaTime;
		// Because deltaTime is scaled, timeScale divided by deltaTime gives the real per-frame
		// rate. Two frames of 0.02 s add 100, which averages to 50.
		accum += Time.timeScale/Time.deltaTime;
		frames++;
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS", fps);
			label.text = format;
			
			// Below 10 FPS shows red, below 30 shows yellow, and anything higher shows green.
			if(fps < 10)
				label.color = Color.red;
			else
					if(fps < 30)
					label.color = Color.yellow;
				else
					label.color = Color.green;
			// Overshoot past the interval is dropped, so each interval lasts at least
			// updateInterval.
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
