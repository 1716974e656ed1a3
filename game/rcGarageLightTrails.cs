using UnityEngine;

public class rcGarageLightTrails : MonoBehaviour {
	
	/** name of camera to align light trail with */
	public string m_AlignWithCameraName;
	
	public bool m_IsFrontLightTrail;

	/** references to camera to align with */
	private Camera m_alignWithCamera;
	
	/** rotation about z to flip trail relative to centre of car */
	float n_zRot; 

	/// <summary>
	/// The camera is looked up once. The first camera whose name matches is used, and if none
	/// matches, Update never rotates the trail.
	/// </summary>
	void Start()
	{
		// Camera.GetAllCameras lists only enabled cameras, so a camera disabled at Start is not
		// found.
		Camera[] zCameras = new Camera[ Camera.allCamerasCount ];
		Camera.GetAllCameras(zCameras);
		
		// retrieve camera reference to align with
		foreach ( Camera zCam in zCameras)
		{
			if ( zCam.name == m_AlignWithCameraName )
			{
				m_alignWithCamera = zCam;
				break;
			}
		}
		
		// set trail flipping rotation
		n_zRot = m_IsFrontLightTrail ? -90.0f : 90.0f;
	}
		
	void Update()
	{
		if (m_alignWithCamera)
		{
			// we don't care about z offset from camera
			Vector3 zCameraPosWithoutZOff = m_alignWithCamera.transform.position;
			// Flattening z keeps the direction in the x-y plane, so the angle is measured from up
			// within that plane.
			zCameraPosWithoutZOff.z = transform.position.z;
			
			Vector3 zDir = (zCameraPosWithoutZOff - transform.position).normalized;
			
			// determine angle to rotate about y
			float zYRot = Vector3.Angle(zDir, Vector3.up);
			
			// flip rotation based on x axis direction
			bool zXAxisDirection = m_alignWithCamera.transform.position.x > transform.position.x;
			
			// Vector3.Angle is unsigned (0 to 180), so the side of the camera picks the sign. For
			// example, 30 becomes 120 with the camera to the right and 60 with it to the left.
			if (zXAxisDirection)
			{
				zYRot = 90.0f + zYRot;
			}
			else
			{
				zYRot = 90.0f - zYRot;
			}
			
			Vector3 zRot = new Vector3(zYRot, 90.0f, n_zRot);
			
			transform.rotation = Quaternion.Euler(zRot);
		}
	}
}
