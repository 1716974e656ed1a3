/*
 * Publishes caustics parameters to every shader as global properties, and can cycle through 32
 * textures loaded from Resources. Each frame it uploads the values first and then advances the
 * scroll offset and the animation frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class rcCausticsSetter : MonoBehaviour {

	public float intensityUp = 0.0f;
	public bool textureAnimations = false;
	public Texture2D texture;

	public float scale = 0.2f;
	private float offset = 0.0f;
	public float speed = 0.2f;
	public float intensity = 1.0f;

	public float textureAnimationSpeed = 50.0f;
	private float offsetAnim = 0.0f;
	private Texture2D[] texAnims = new Texture2D[32];
	

	void Awake () {

		Shader.SetGlobalTexture("_CausticsTex", texture);

		for(int i = 0; i < 32; ++i)
		{
			// The d3 format pads to three digits, so frame 7 loads Caustics/caust007.
			string path = "Caustics/caust"+i.ToString("d3");
			texAnims[i] = Resources.Load(path) as Texture2D;
		}
	}
	
	void Start () {
		SetConstants();
	}

	void Update () {
		SetConstants();
		offset += Time.deltaTime * speed;
		offset = Mathf.Repeat(offset,1.0f);

		offsetAnim += Time.deltaTime * textureAnimationSpeed;
		// Wrapping into [0,32) keeps the truncated index in SetConstants inside texAnims.
		offsetAnim = Mathf.Repeat(offsetAnim,32.0f);
	}

	void SetConstants () {

		if(textureAnimations)
		{
			int index = (int)offsetAnim;
			Shader.SetGlobalTexture("_CausticsTex", texAnims[index]);
		}

			Shader.SetGlobalVector("_CausticsTex_ST", new Vector4(scale,scale,offset,offset));
			// Intensity is divided by three before upload, so the default 1.0 reaches shaders as
			// about 0.333.
			Shader.SetGlobalVector("_CausticsConsts", new Vector4(intensity/3.0f,intensityUp,0,0));
	}
}
