/*
 * Spins every transform in wheels about its own x axis at 5.4 degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class rcGarageWheelRotation : MonoBehaviour {
	
	public bool corner;
	public rcVehicleFactory.eCarType carClass;
	public Transform carRotation;
	public GameObject carParticles;
	public Transform[] wheels;
	
	// Update is called once per frame
	void Update () 
	{
		for( int i = 0; i < wheels.Length; ++i )
		{
			wheels[i].Rotate (new Vector3(Time.deltaTime * 5.4f,0,0));
		}
	}
}
