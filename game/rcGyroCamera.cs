/*
 * Drives the camera's local rotation from the device gyroscope. Awake inserts two new parent
 * objects between the camera and its original parent. Update then applies the gyro attitude,
 * corrected for screen orientation.
 */
using UnityEngine;

public class rcGyroCamera : MonoBehaviour
{
	bool gyroAvailable;
	Quaternion quatMult;

	void Awake()
	{
		Transform camParent = transform.parent;

		GameObject camParentObj = new GameObject ("camParent");
		camParentObj.transform.position = transform.position;
		transform.parent = camParentObj.transform;

		GameObject camGrandParentObj = new GameObject ("camGrandParent");
		camGrandParentObj.transform.position = transform.position;
		camParentObj.transform.parent = camGrandParentObj.transform;

		camGrandParentObj.transform.parent = camParent;

		if (gyroAvailable) {
			// The parent's fixed rotation and the per-orientation z rotation (90°, -90°, 180° or
			// none) turn the gyro frame into the camera's frame.
			camParentObj.transform.eulerAngles = new Vector3 (90f, 90f, 0f);
			
			if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
				quatMult = new Quaternion (0f, 0f, 0.7071f, 0.7071f);
			} else if (Screen.orientation == ScreenOrientation.LandscapeRight) {
				quatMult = new Quaternion (0f, 0f, -0.7071f, 0.7071f);
			} else if (Screen.orientation == ScreenOrientation.Portrait) {
				quatMult = new Quaternion (0f, 0f, 1f, 0f);
			} else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
				quatMult = new Quaternion (0f, 0f, 0f, 1f);
			}
			
			// -1 is SleepTimeout.NeverSleep, which keeps the screen awake.
			Screen.sleepTimeout = -1;
		} else {
		}
	}

	void Start()
	{	
	}
	
	void Update()
	{
		if (gyroAvailable) {
			transform.localRotation = Input.gyro.attitude * quatMult;
		}
	}
}
