/*
 * Holds one recorded shot and, on Start, places two colored copies of targetMarker at its start
 * and end points with a line between them; Controls sets those fields right after Instantiate,
 * before Start runs.
 */
using UnityEngine;

public class HitObject : MonoBehaviour {

	public Transform targetMarker;
	public Vector3 startPoint;
	public Vector3 endPoint;
	public int frame;
	
	public Color startC;
	public Color endC;
	
	private Transform startObj;
	private Transform endObj;

	// Use this for initialization
	void Start () {
		startObj = Instantiate(targetMarker) as Transform;
		startObj.renderer.material.color = startC;
		startObj.position = startPoint;
		endObj = Instantiate(targetMarker) as Transform;
		endObj.renderer.material.color = endC;
		endObj.position = endPoint;
	    GetComponent<LineRenderer>().SetPosition(0, startPoint);
		GetComponent<LineRenderer>().SetPosition(1, endPoint);
	}
}
