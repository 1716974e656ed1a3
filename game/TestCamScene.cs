/*
 * Uses three cameras only as stored poses. Keys 1 to 3 move and turn the spline followed by a
 * camera controller to match one of them, and s and p stop and play the controller.
 */
using UnityEngine;

public class TestCamScene : MonoBehaviour 
{
    public Camera Camera1;
    public Camera Camera2;
    public Camera Camera3;

    public rcSplineCameraController camController;
	
	void Awake () 
    {
        // Switched off at once so they never render, but their transforms are still read as
        // targets.
        Camera1.gameObject.SetActive(false);
        Camera2.gameObject.SetActive(false);
        Camera3.gameObject.SetActive(false);
	}

    void Update()
    {
        if(Input.GetKeyDown("1"))
        {
            // This moves the whole spline, not the camera, so the followed path as a whole takes
            // the chosen camera's pose.
            camController.m_CameraSplineFollower.spline.transform.position = Camera1.transform.position;
            camController.m_CameraSplineFollower.spline.transform.rotation = Camera1.transform.rotation;
        }
        if (Input.GetKeyDown("2"))
        {
            camController.m_CameraSplineFollower.spline.transform.position = Camera2.transform.position;
            camController.m_CameraSplineFollower.spline.transform.rotation = Camera2.transform.rotation;
        }
        if (Input.GetKeyDown("3"))
        {
            camController.m_CameraSplineFollower.spline.transform.position = Camera3.transform.position;
            camController.m_CameraSplineFollower.spline.transform.rotation = Camera3.transform.rotation;
        }

        if(Input.GetKeyDown("s"))
        {
            camController.Stop();
        }
        if(Input.GetKeyDown("p"))
        {
            camController.Play();
        }
    }
}
