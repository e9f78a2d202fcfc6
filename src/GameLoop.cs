/*
 * Records the character's motion frame by frame and replays it, firing stored shots at the frames
 * they were made. startRecording resets the frame counter and, on a replay, moves the character
 * back to the pose saved before the first shot; addHitObject stamps each shot with the current
 * frame. While recording, each Update applies any shot whose frame matches as an impulse and
 * appends the pose. When stopped, the arrow keys scrub the recorded poses two frames at a time. P
 * replays, R reloads the level and Q, W, E and T load levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLoop : MonoBehaviour {

	public Transform character;
	
	private int frame;
	private bool doRecord;
	private bool doSteps;
	
	private int state;
	
	List<Vector3> positions = new List<Vector3>();
	List<Quaternion> rotations = new List<Quaternion>();
	
	List<HitObject> hitObjects = new List<HitObject>();
	
	private Vector3 startPos;
	private Quaternion startRot;
	
	public StateIcon guiElement;
	
	public void startRecording(bool firstShotDone)
	{
		guiElement.doPlay();
		doRecord = true;
		frame = 0;
		positions.Clear();
		rotations.Clear();
		if(firstShotDone) {
			character.position = startPos;
			character.rotation = startRot;
		} else {
			startPos = character.transform.position;
			startRot = character.transform.rotation;
		}
	}
	
	public void addHitObject(HitObject ho)
	{
		hitObjects.Add(ho);
		ho.frame = frame;
		Debug.Log("hit added @ :" + frame);
	}
	
	public void stopRecording()
	{
		doRecord = false;
	}
	
	void Start () {
	}
	
	public int getCurrentFrame()
	{
		return frame;
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.P) && hitObjects.Count > 0)
		{
			startRecording(true);
		}
		if(Input.GetKeyDown(KeyCode.R))
		{
			Application.LoadLevel(Application.loadedLevel);
		}
		if(Input.GetKeyDown(KeyCode.Q))
		{
			Application.LoadLevel("level_1");
		}
		if(Input.GetKeyDown(KeyCode.W))
		{
			Application.LoadLevel("level_2");
		}
		if(Input.GetKeyDown(KeyCode.E))
		{
			Application.LoadLevel("level_3");
		}
		if(Input.GetKeyDown(KeyCode.T))
		{
			Application.LoadLevel("level_4");
		}
		if(doRecord)
		{
			Debug.Log("Frame: " + frame);
			foreach(HitObject ho in hitObjects)
			{
				// The impulse pushes from the release point toward the grab point with twice the
				// drag length: a 3-unit drag gives a magnitude of 6, applied at startPoint.
				if(ho.frame == frame)
				{
					character.GetComponent<Controls>().setWaitingToLayStill();
					Debug.Log("FOUND HIT OBJECT");
					Vector3 dir;
				    float dist;		    
					dir = (ho.startPoint - ho.endPoint).normalized;
					dist = (ho.startPoint - ho.endPoint).magnitude;
					
					character.rigidbody.isKinematic = false;
					
					character.rigidbody.WakeUp();
					character.GetComponent<Controls>().setWaitingToLayStill();
					character.rigidbody.AddForceAtPosition(dir * dist * 2, ho.startPoint, ForceMode.Impulse);
					

				}
			}
			frame ++;
			positions.Add(character.position);
			rotations.Add(character.rotation);
		}else {
			if (Input.GetKey (KeyCode.LeftArrow))
			{
				guiElement.doRewind();
				// After recording, frame equals the number of stored poses, so both arrow branches
				// stay inside the lists.
				if(frame >= 2) 
				{
					frame -= 2;
					character.position = positions[frame];
					character.rotation = rotations[frame];
					Debug.Log("BACKWARD: " + frame);
				}
			}else if (Input.GetKey (KeyCode.RightArrow))
			{
				guiElement.doForward();
				if(frame < positions.Count - 2)
				{
					frame += 2;
					character.position = positions[frame];
					character.rotation = rotations[frame];
					Debug.Log("FORWARD: " + frame);
				}
			}else {
				guiElement.doPause();
			}
			
		}
	}
	
}
