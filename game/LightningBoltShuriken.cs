/*
 * Draws a jittering bolt from this object to `target` as particles, a ribbon mesh, or both. Each
 * `Update` moves `alpha` toward on or off. It then calls `UpdateSparking` to pick the lit index
 * window [`m_firstIdx`, `m_lastIdx`). Next it places `zigs` points along the line, pushed sideways
 * by Perlin noise times a shape falloff. Particles outside the window expire, the two lights
 * follow the end particles, and `UpdateMesh` turns the window into a ribbon whenever no spark wait
 * is pending. `Start` must run first, since it fixes `positions` and `oneOverZigs` from `zigs`.
 */
using UnityEngine;

/// <summary>
/// Lightning bolt emitter
/// </summary>
public class LightningBoltShuriken : MonoBehaviour
{
	/// <summary>
	/// `Update` treats `Particles` and `Both` as driving the particle system, and `Mesh` and `Both`
	/// as rebuilding the ribbon mesh.
	/// </summary>
	public enum LightningMode {
		Mesh,
		Particles,
		Both
	};

	public LightningMode m_lightningMode;

	/// <summary>
	/// Each shape gives a falloff that scales the noise offset, as a function of index01 = i /
	/// `zigs` along the bolt.
	/// </summary>
	public enum LightningShape {
		FullWidth,
		ConeOut,
		ConeIn,
		Bulge,
		Pinch
	};

	/// <summary>
	/// With `Constant` the whole bolt is lit. The other types move `m_sparkTimer`, which
	/// `UpdateSparking` maps to a moving window of lit points.
	/// </summary>
	public enum SparkType {
		Constant,
		TowardsTarget,
		FromTarget,
		PingPong
	};

	public LightningShape m_lightningShape = LightningShape.ConeOut;
	public Transform target;
	public Light startLight, endLight;
	public bool isOn = true;

	public int zigs = 100;
	public float speed = 1f;
	public float scale = 1f;
	/// <summary>
	/// A fade value in 0..1 that goes into the mesh vertex colors. Once `isOn` is false and this
	/// reaches 0, `Update` stops doing work.
	/// </summary>
	private float alpha;
	private Perlin noise;
	/// <summary>
	/// Point i sits at fraction i/`zigs` of the way, so with `zigs` = 100 the last point is at
	/// 0.99, not on the target itself.
	/// </summary>
	private float oneOverZigs;
	private ParticleSystem.Particle[] particles;
	private Vector3[] positions;

	public GameObject meshObjPrefab;
	private GameObject meshObj;
	public float width = 0.15f;
	public float m_meshFadeinOutSpeed = 1f;

	public SparkType m_sparkType;
	public float m_sparkDuration = 1f;
	/// <summary>
	/// `m_pingPong` is +1 or -1 and sets which way the timer runs in `PingPong` mode.
	/// </summary>
	private float m_sparkTimer, m_pingPong = 1f;
	public float m_minTimeBetweenSparks = 0.5f;
	public float m_maxRandomTimeBetweenSparks = 1f;
	/// <summary>
	/// Seconds to wait before the next spark. While this is above 0 the window stays still and the
	/// mesh is not rebuilt.
	/// </summary>
	private float m_timeToNextSpark;
	private int m_firstIdx, m_lastIdx;

	// Use this for initialization
	void Start ()
	{
		noise = new Perlin();
		oneOverZigs = 1f / (float)zigs;
		
		positions = new Vector3[zigs];

		if (meshObjPrefab) {
			// The mesh object is spawned at the world origin with no rotation, to match the
			// world-space points that `UpdateMesh` writes as vertices.
			meshObj = rcObjectMgr.SafeInstantiate( meshObjPrefab, Vector3.zero, Quaternion.identity );
			
			// Gives the filter a mesh of its own when it has none, so that `UpdateMesh` always has
			// something to `Clear` and fill.
			if ( meshObj.GetComponent<MeshFilter>() && meshObj.GetComponent<MeshFilter>().mesh == null ) {
				meshObj.GetComponent<MeshFilter>().mesh = new Mesh();
			}
		}
	}
	
	/// <summary>
	/// `Update` stops running while the component is disabled, so the ribbon is hidden here.
	/// </summary>
	void OnDisable() {
		if ( meshObj ) {
			meshObj.GetComponent<Renderer>().enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( target == null ) {
			return;
		}
		
		// Once fully faded out, one last rebuild runs, the renderer is hidden, and the per-frame
		// work is skipped.
		if ( !isOn && alpha == 0 ) {
			if ( meshObj ) {
				UpdateMesh();
				meshObj.GetComponent<Renderer>().enabled = false;
			}
			return;
		}
			
		bool useParticles = m_lightningMode == LightningMode.Particles || m_lightningMode == LightningMode.Both ;

		int particleCount = 0;
		if ( useParticles ) {
			// Adds particles until there are `zigs`, so each point can own one. `GetParticles`
			// returns how many were copied, which may be fewer than `zigs`.
			particleCount = GetComponent<ParticleSystem>().particleCount;
			if (particleCount < zigs) {
				GetComponent<ParticleSystem>().Emit(zigs - particleCount);
			}
			
			particles = new ParticleSystem.Particle[zigs];		
			particleCount = GetComponent<ParticleSystem>().GetParticles(particles);
		}
		
		
		// handle alpha
		if ( meshObj ) {
			meshObj.GetComponent<Renderer>().enabled = true;
		}
		// The fade step is per second. With speed 1 and a 0.02 s frame, `alpha` changes by 0.02,
		// so a full fade takes one second.
		alpha += Time.deltaTime * m_meshFadeinOutSpeed * (isOn ? 1 : -1);
		alpha = Mathf.Clamp01( alpha );
		
		UpdateSparking();

		
		// Each axis gets its own time rate, so the three noise samples for one point move
		// independently.
		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;

		for (var i = 0; i < positions.Length; i++) {
			Vector3 position = Vector3.Lerp(transform.position, target.position, oneOverZigs * (float)i);
			// Noise is sampled at the point's world position plus time, so nearby points wobble in
			// a similar way.
			Vector3 offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z),
                                         noise.Noise(timey + position.x, timey + position.y, timey + position.z),
                                         noise.Noise(timez + position.x, timez + position.y, timez + position.z));
			
			// calculate fall off based on shape
			float fallOff = 0;
			float index01 = i * oneOverZigs;
			// `ConeOut` goes from 1 at the source toward 0 at the target. `Bulge` is sin², which
			// is 0 at the ends and 1 in the middle. `Pinch` is 1 at the ends and dips to 0.1 in
			// the middle.
			switch ( m_lightningShape ) {
				case LightningShape.FullWidth:
					fallOff = 1;
					break;
				case LightningShape.ConeIn:
					fallOff = index01;
					break;
				case LightningShape.ConeOut:
					fallOff = 1f - index01;
					break;
				case LightningShape.Bulge:
					fallOff = Mathf.Sin( index01 * Mathf.PI );
					fallOff *= fallOff;
					break;
				case LightningShape.Pinch:
					fallOff = 1f - Mathf.Sin( index01 * Mathf.PI ) * 0.9f;
					break;
			}
			
			position += offset * scale * fallOff;
			positions[i] = position;
			
			if ( useParticles && i < particleCount ) {
				particles[i].position = position;
				// The test is strict, so index `m_firstIdx` itself stays dark. A lifetime of 0
				// expires a particle, and the `Emit` top-up next frame refills the count.
				if ( i > m_firstIdx && i < m_lastIdx ) {
					particles[i].lifetime = 1;
				}
				else {
					particles[i].lifetime = 0;
				}
			}
		}
		
		if ( useParticles ) {
			GetComponent<ParticleSystem>().SetParticles(particles, particleCount);
		}
		
		
		// check to see if we need to update lights
		if ( particles != null && particleCount >= 2 ) {
			if ( startLight ) {
				startLight.transform.position = particles[0].position;
			}
			if ( endLight ) {
				endLight.transform.position = particles[particleCount - 1].position;
			}
		}
		
		// update the visible mesh once the lightning has finished in a flash
		if ( m_lightningMode == LightningMode.Mesh || m_lightningMode == LightningMode.Both ) {
			// During the wait between sparks the mesh keeps the last shape it was built with.
			if ( m_timeToNextSpark <= 0 ) {
				UpdateMesh();
			}
		}
	}

	private void CreateMesh()
	{
	}


	/// <summary>
	/// Each lit point gives two vertices, offset by ±`width` along world X, and each pair of
	/// neighbouring points gives a quad made of two triangles.
	/// </summary>
	private void UpdateMesh() {
		if ( !meshObj ) {
			return;
		}
		
		Mesh mesh = meshObj.GetComponent<MeshFilter>().mesh;
		mesh.Clear();

		// For example, a window from 20 to 60 gives 40 points, 80 vertices and 240 index slots.
		// The triangle loop fills 39 quads. An empty window gives empty arrays.
		int vertexCount = ( m_lastIdx - m_firstIdx );
		Vector3[] vertices = new Vector3[vertexCount * 2];
		Vector2[] uv = new Vector2[vertexCount * 2];
		Color[] colors = new Color[vertexCount * 2];
        
		int[] triangles = new int[vertexCount * 6];

		for (int i = m_firstIdx; i < m_lastIdx; i++) {
			
			int localI = i - m_firstIdx;
			
			vertices[localI * 2] = positions[i] + Vector3.right * -1 * width; // magic number * by width
			vertices[localI * 2 + 1] = positions[i] + Vector3.right * 1 * width; // magic number * by width
			
            // The U coordinate flips between 0 and 1 with each point, so the texture repeats every
            // two points. V is 0 on the left edge and 1 on the right.
            uv[localI * 2] 		= new Vector2(i % 2, 0);
            uv[localI * 2 + 1] 	= new Vector2(i % 2, 1);
            
			colors[localI * 2] 	= new Color(1,1,1,alpha);
            colors[localI * 2+1]= new Color(1,1,1,alpha);

		}

		// The quad for local point i uses vertices 2i, 2i+1, 2i+2 and 2i+3.
		for (int i = 0; i < vertexCount - 1; i++) {
			int i01 = i * 6;
			triangles[i01 + 0] = i * 2;
			triangles[i01 + 1] = i * 2 + 1;
			triangles[i01 + 2] = i * 2 + 2;
			triangles[i01 + 3] = i * 2 + 2;
			triangles[i01 + 4] = i * 2 + 1;
			triangles[i01 + 5] = i * 2 + 3;
            
		}

		// Vertices are set before triangles because Unity checks triangle indices against the
		// vertex count the mesh has at that moment.
		mesh.vertices 	= vertices;
		mesh.triangles 	= triangles;
		mesh.colors 	= colors;
		mesh.uv 		= uv;

		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
	}
	
	private void SparkFinished() {
		// With the defaults the wait is 0.5 plus a random 0..1, giving 0.5–1.5 s.
		m_timeToNextSpark = m_minTimeBetweenSparks + UnityEngine.Random.Range( 0f, m_maxRandomTimeBetweenSparks );
	}
	
	/// <summary>
	/// Counts down any wait. When no wait is pending, it moves the timer according to
	/// `m_sparkType`, and each time the timer finishes it starts a new wait through
	/// `SparkFinished`.
	/// </summary>
	private void UpdateSparking() {
		
		if ( m_timeToNextSpark > 0 ) {
			m_timeToNextSpark -= Time.deltaTime;
		}
		else {
			switch (  m_sparkType ) {
				case SparkType.Constant:
					m_firstIdx = 0;
					m_lastIdx = zigs;
					break;
				// The timer climbs from 0 to `m_sparkDuration`, then starts again from 0.
				case SparkType.TowardsTarget:
					m_sparkTimer += Time.deltaTime;
					if ( m_sparkTimer > m_sparkDuration ) {
						m_sparkTimer = 0;
						SparkFinished();
					}
					break;
				// The timer falls back to 0. It starts at 0, so on its first tick it goes negative
				// and jumps to the full duration.
				case SparkType.FromTarget:
					m_sparkTimer -= Time.deltaTime;
					if ( m_sparkTimer < 0 ) {
						m_sparkTimer = m_sparkDuration;
						SparkFinished();
					}
					break;
				// The timer changes direction at each end and waits after each turn.
				case SparkType.PingPong:
					m_sparkTimer += Time.deltaTime * m_pingPong;
					if ( m_sparkTimer > m_sparkDuration ) {
						m_pingPong = -1;
						SparkFinished();
					}
					if ( m_sparkTimer < 0 ) {
						m_pingPong = 1;
						SparkFinished();
					}
					break;
			}
		}
		
		// The clamp keeps the fraction in 0..1 after the timer overshoots.
		m_sparkTimer = Mathf.Clamp( m_sparkTimer, 0.0f, m_sparkDuration );
		float sparkPercent = m_sparkTimer / m_sparkDuration;
		
		// In the first half of the spark the lit span grows out from the source, and in the second
		// half its tail draws in toward the target. For example, at 0.25 the window is 0..50 of
		// 100, and at 0.75 it is 50..100.
		float endLightt = Mathf.Clamp01( sparkPercent / 0.5f );
		float startLightt = Mathf.Clamp01( ( sparkPercent - 0.5f ) / 0.5f );

		// For `Constant`, the switch has already set the full window, and it is left alone here.
		if ( m_sparkType != SparkType.Constant ) {
			m_firstIdx = (int) ( startLightt * positions.Length );
			m_lastIdx = (int) ( endLightt * positions.Length );
		}
	}
}
