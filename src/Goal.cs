/*
 * Counts the goal triggers the character currently touches, fed by GoalTrigger, and loads
 * nextLevel when the count reaches four.
 */
using UnityEngine;
public class Goal : MonoBehaviour
{
	
	public string nextLevel;
	
	private int numbersOfTriggersEntered;
	
	public void addTrigger()
	{
		numbersOfTriggersEntered ++;
		if(numbersOfTriggersEntered == 4) {
			Debug.Log(".....:::::WINNNER:::::.....");
			Application.LoadLevel(nextLevel);
		}
	}
	
	public void substractTrigger()
	{
		numbersOfTriggersEntered --;
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
