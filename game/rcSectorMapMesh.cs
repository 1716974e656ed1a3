using UnityEngine;

public class rcSectorMapMesh : MonoBehaviour {

	public rcSectorMap sectorMap;
	public Mesh mesh;

	/// <summary>
	/// HideInInspector only hides these fields. Being public, they are still serialized.
	/// </summary>
	[HideInInspector] 							// hide from inspector
	public float[] offsetBottom					= new float[] { -1f };
	
	[HideInInspector] 							// hide from inspector
	public float[] offsetTop					= new float[] { 1f };

}
