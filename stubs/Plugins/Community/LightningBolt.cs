// Stand-in for the community lightning-bolt effect script (headless stand-in): each frame works out the jagged points of a bolt from this object to the target.
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
	public Transform target;
	public int zigs = 100;
	public float speed = 1f;
	public float scale = 1f;

	private Perlin m_Noise;
	private Vector3[] m_Points;

	/// <summary>The bolt's points from the last frame (empty until a target is set).</summary>
	public Vector3[] Points
	{
		get { return m_Points; }
	}

	private void Start()
	{
		m_Noise = new Perlin();
		m_Points = new Vector3[0];
	}

	private void Update()
	{
		if (target == null || zigs < 1)
		{
			return;
		}
		if (m_Noise == null)
		{
			Start();
		}
		if (m_Points.Length != zigs)
		{
			m_Points = new Vector3[zigs];
		}
		float step = 1f / zigs;
		// A different rate per axis so the three offsets do not move together.
		float tx = Time.time * speed * 0.15f;
		float ty = Time.time * speed * 1.2f;
		float tz = Time.time * speed * 2.5f;
		Vector3 from = transform.position;
		Vector3 to = target.position;
		for (int i = 0; i < zigs; i++)
		{
			Vector3 p = Vector3.Lerp(from, to, step * i);
			Vector3 offset = new Vector3(m_Noise.Noise(tx + p.x, tx + p.y, tx + p.z),
			                             m_Noise.Noise(ty + p.x, ty + p.y, ty + p.z),
			                             m_Noise.Noise(tz + p.x, tz + p.y, tz + p.z));
			m_Points[i] = p + offset * scale;
		}
	}
}
