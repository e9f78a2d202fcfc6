/*
 * Invisible trigger that reloads the current level when the character enters it.
 */
using UnityEngine;

public class ReloadLevel : MonoBehaviour {

	void OnTriggerEnter(Collider coll) {
		if(coll.GetComponent<Controls>()){
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	void Start () {
		renderer.enabled = false;
	}
	
	void Update () {
	
	}
}
