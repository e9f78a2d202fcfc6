/*
 * Draws a 70-pixel playback icon in the top-left corner on each GUI pass; GameLoop picks the
 * texture by calling the do methods, and Start begins with the stop icon.
 */
using UnityEngine;

public class StateIcon : MonoBehaviour {

	public Texture2D play;
	public Texture2D pause;
	public Texture2D stop;
	public Texture2D rewind;
	public Texture2D forward;
	
	private Texture2D currentTexture;
	
	// Use this for initialization
	void Start () {
		doStop();
	}
	
	public void doPlay(){
		currentTexture = play;
	}
	
	public void doPause(){
		currentTexture = pause;
	}
	
	public void doStop (){
		currentTexture = stop;
	}
	
	public void doRewind() {
		currentTexture = rewind;
	}
	
	public void doForward() {
		currentTexture = forward;
	}

	void OnGUI() {
		GUI.DrawTexture(new Rect(0, 0, 70, 70), currentTexture);
	}

}
