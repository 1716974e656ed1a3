using UnityEngine;

public class rcTimeSlider : MonoBehaviour 
{	
	public float timeSpeed;
	public bool isActive;
	
	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The clamp keeps the game from speeding up: 0 pauses it and 1 is normal speed.
		if(isActive)
		{
			timeSpeed = Mathf.Clamp01(timeSpeed);
			Time.timeScale = timeSpeed;
		}
	}
}
