using UnityEngine;

public class SlamIntroTestScene : MonoBehaviour 
{
    public rcRTMSlamIntro m_SlamIntro;
    public Camera DbgCam;

	// Use this for initialization
	void Awake () 
    {
        // Passes the debug camera before Start calls InitaliseAnim.
        m_SlamIntro.AwakeManual(DbgCam);
	}

    void Start()
    {
        m_SlamIntro.InitaliseAnim("TEST\n");
        // timeScale is global, so this affects every script in the scene.
        Time.timeScale = 1.0f;
    }
	
	// Update is called once per frame
	void Update () 
    {
        m_SlamIntro.UpdateAnim();
	}
}
