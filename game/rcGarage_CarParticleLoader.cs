/*
 * Spawns effect objects on a car's centre, wheels and lights, and later removes them. Load
 * instantiates every prefab in the nine arrays, parents each copy to its anchor at local position
 * zero, and records it in a shared list. The centre list uses this object as its anchor. Unload
 * destroys everything in that list. Calling Load twice without an Unload in between produces two
 * copies of each effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcGarage_CarParticleLoader : MonoBehaviour
{
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelBL;
	public Transform wheelBR;

	public Transform lightFL;
	public Transform lightFR;
	public Transform lightBL;
	public Transform lightBR;

	public GameObject[] wheelFLPrefabs;
	public GameObject[] wheelFRPrefabs;
	public GameObject[] wheelBLPrefabs;
	public GameObject[] wheelBRPrefabs;

	public GameObject[] lightFLPrefabs;
	public GameObject[] lightFRPrefabs;
	public GameObject[] lightBLPrefabs;
	public GameObject[] lightBRPrefabs;

	public GameObject[] centrePrefabs;

	/// <summary>
	/// Holds every object Load creates, in creation order; Unload destroys them but removes no
	/// entries, so the list keeps growing across repeated Load calls.
	/// </summary>
	protected List<GameObject> instanciatedGameobjects = new List<GameObject>(); 

	public void Load()
	{
		// centre
		for(int i = 0; i < centrePrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (centrePrefabs[i]);
			// Assigning parent keeps the copy's world rotation and scale from the prefab, so only
			// the position is reset relative to the anchor.
			effect.transform.parent = transform;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		// wheels
		for(int i = 0; i < wheelFLPrefabs.Length; ++i)
		{
			// The wheel and light lists follow the same pattern with their own anchors. An empty
			// array adds nothing, a null array throws on Length, and an unassigned anchor leaves
			// the copy at the scene root at the world origin.
			GameObject effect = (GameObject) Instantiate (wheelFLPrefabs[i]);
			effect.transform.parent = wheelFL;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		for(int i = 0; i < wheelFRPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (wheelFRPrefabs[i]);
			effect.transform.parent = wheelFR;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		for(int i = 0; i < wheelBLPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (wheelBLPrefabs[i]);
			effect.transform.parent = wheelBL;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		for(int i = 0; i < wheelBRPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (wheelBRPrefabs[i]);
			effect.transform.parent = wheelBR;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		// lights
		for(int i = 0; i < lightFLPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (lightFLPrefabs[i]);
			effect.transform.parent = lightFL;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		for(int i = 0; i < lightFRPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (lightFRPrefabs[i]);
			effect.transform.parent = lightFR;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		for(int i = 0; i < lightBLPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (lightBLPrefabs[i]);
			effect.transform.parent = lightBL;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
		
		for(int i = 0; i < lightBRPrefabs.Length; ++i)
		{
			GameObject effect = (GameObject) Instantiate (lightBRPrefabs[i]);
			effect.transform.parent = lightBR;
			effect.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(effect);
		}
	}

	public void Unload()
	{
		// Unity defers Destroy to the end of the current frame, so these objects still exist until
		// then.
		foreach(GameObject effect in instanciatedGameobjects)
		{
			Destroy(effect);
		}
	}
}
