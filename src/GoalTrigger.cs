/*
 * Reports the character entering or leaving this trigger to the Goal on its parent, and tints
 * itself correctColor while occupied, restoring the color read at Start.
 */
using UnityEngine;
public class GoalTrigger : MonoBehaviour
{
	public Color correctColor;
	
	private Color orgColor;
	
	private void OnTriggerEnter (Collider coll)
	{
		if (coll.GetComponent<Controls>()) {
			transform.parent.GetComponent<Goal>().addTrigger();
			renderer.material.color = correctColor;
		}
	}
	
	private void OnTriggerExit (Collider coll)
	{
		if (coll.GetComponent<Controls>()) {
			transform.parent.GetComponent<Goal>().substractTrigger();
			renderer.material.color = orgColor;
		}
	}
	
	void Start ()
	{
		orgColor = renderer.material.color;
	}
	
	void Update ()
	{
	}
}
