/*
 * Turns a mouse drag that starts on the character into a recorded shot. Update latches button
 * presses, and FixedUpdate consumes them by either aiming or waiting for the rigidbody to sleep.
 * Aiming tracks the cursor on the object named BG and allows a press only inside the character's
 * collider bounds. It draws a line capped at 10 units and, on release, creates a HitObject that
 * GameLoop replays. The first release also starts recording and unfreezes the rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;

public class Controls : MonoBehaviour {
	
	public Rigidbody character;
	
	public Transform grabObj;
	public Transform letgoObj;
	
	private bool isGrabbing;
	private bool isLettingGo;
	
	public GameLoop gameLoop;
	public HitObject hitObjPrefab;
	
	/// <summary>
	/// Set after each release and by GameLoop when a shot fires; while it is set, no aiming
	/// happens.
	/// </summary>
	private bool waitingToLayStill;
	
	private bool firstShotDone;
	
	private Vector3 dir;
	private Vector3 grabPoint = Vector3.zero;
	
	private float aimDist;
	
	private Vector3 mousePoint;
	
	private LineRenderer line;
	
	private int numOfFramesAlive;
	
	private bool canGrab = true;
	
	private bool mouseDown;
	private bool mouseUp;
	
	private List<HitObject> hitObjects = new List<HitObject>();
	
	void Start(){
		grabObj.renderer.material.color = hitObjPrefab.startC;
		letgoObj.renderer.material.color = hitObjPrefab.endC;
		line = GetComponent<LineRenderer>();
	}
	
	public void setWaitingToLayStill()
	{
		waitingToLayStill = true;
	}
	
	// Button events last one rendered frame, which may have no physics step: they are kept until
	// the next FixedUpdate.
	void Update(){
		mouseDown |= Input.GetMouseButtonDown(0);
		mouseUp |= Input.GetMouseButtonUp(0);
	}
	
	void FixedUpdate(){
		
		if(!waitingToLayStill) {
			ChooseDirAndShoot();
		}
		else if(waitingToLayStill) {
			numOfFramesAlive++;
			// The five-step minimum keeps a body that has not yet woken from ending the wait at
			// once; when it has settled, recording stops and the body is frozen for the next aim.
			if(character.IsSleeping() && numOfFramesAlive >= 5) {
				waitingToLayStill = false;
				gameLoop.stopRecording();
				character.isKinematic = true;
				numOfFramesAlive = 0;
				Debug.Log("STOP: " + character.velocity.magnitude);
			}
		}		
		// Cleared after every step so each latched press or release is handled once.
		mouseDown = mouseUp = false;
	}
	
	void ChooseDirAndShoot(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		if (Physics.Raycast (ray, out hit)) 
		{
			if(hit.collider != null && hit.collider.name == "BG")
			{
				// On a miss, mousePoint keeps its last BG hit.
				mousePoint = hit.point;
			}
		}
	    
		if(!isGrabbing)
		{
			grabObj.position = mousePoint;
		    if(character.collider.bounds.Contains(mousePoint))
			{
				grabObj.renderer.material.color = hitObjPrefab.startC;
				canGrab = true;
			}else {
               grabObj.renderer.material.color = hitObjPrefab.endC;
				canGrab = false;
			}
		}
		
		if(canGrab || isGrabbing)
		{		    
		    if(!isGrabbing && (mouseDown || Input.GetMouseButtonDown(0)))
			{
				isGrabbing = true;
			}
	
			if(isGrabbing)
			{
				aimDist = (grabObj.position - mousePoint).magnitude;
				dir = (mousePoint - grabObj.position).normalized;
				var pointOnCircle = grabObj.position + dir * 10;
				letgoObj.position = mousePoint;
				line.SetPosition(0, grabObj.position);
				line.SetPosition(1, mousePoint);
				// Example: a cursor 15 units from the grab point puts the marker and the line end
				// 10 units along dir instead.
				if(aimDist > 10) {
					letgoObj.position = pointOnCircle;
					line.SetPosition(1, pointOnCircle);
				}
			}
	
			if( isGrabbing && (mouseUp || Input.GetMouseButtonUp(0)) )
			{
				
				isLettingGo = true;
				isGrabbing = false;
				
				if(!firstShotDone)
				{
					gameLoop.startRecording(firstShotDone);
					firstShotDone = true;
					character.isKinematic = false;
					if(aimDist > 10) {
						aimDist = 10;
					}
				}
				
				HitObject clone;
				clone = Instantiate(hitObjPrefab) as HitObject;
				clone.startPoint = grabObj.position;
				clone.endPoint = letgoObj.position;
				gameLoop.addHitObject(clone);
			}
	
			if( isLettingGo )
			{
				line.SetPosition(0, Vector3.zero);
				line.SetPosition(1, Vector3.zero);
				letgoObj.position = new Vector3(1000, 1000, 0);
				isLettingGo = false;
				waitingToLayStill = true;
			}
		}
	}
}
