using UnityEngine;

/// <summary>
/// Debug overlay with the frame rate, averaged over half a second of real time, followed by a line
/// of text other code sets in extraString0 (e.g. the team level when qualifying starts).
/// </summary>
public class rcShowFPS : MonoBehaviour
{
	public static string extraString0 = string.Empty;

	public float m_UpdateInterval = 0.5f;
	public Rect m_Area = new Rect(10.0f, 10.0f, 400.0f, 50.0f);

	private float m_intervalStart;
	private int m_frames;
	private float m_fps;
	private string m_text = string.Empty;

	/// <summary>
	/// The last measured frames per second.
	/// </summary>
	public float FPS
	{
		get { return m_fps; }
	}

	private void Start()
	{
		m_intervalStart = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		m_frames++;
		float now = Time.realtimeSinceStartup;
		float elapsed = now - m_intervalStart;
		if (elapsed >= m_UpdateInterval)
		{
			m_fps = m_frames / elapsed;
			m_frames = 0;
			m_intervalStart = now;
		}
		m_text = m_fps.ToString("f1") + " FPS\n" + extraString0;
	}

	private void OnGUI()
	{
		GUI.Box(m_Area, m_text);
	}
}
