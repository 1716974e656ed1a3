using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the car's effect prefabs under its centre, wheel and light anchors, and tracks them so
/// Unload can remove them.
/// </summary>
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

	protected List<GameObject> instanciatedGameobjects = new List<GameObject>(); 

	/// <summary>
	/// Every call spawns a full new set, so calling Load again without Unload duplicates the
	/// effects.
	/// </summary>
	public void Load()
	{
		// centre
		for(int i = 0; i < centrePrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (centrePrefabs[i]);
			// Setting parent keeps the world position, so the local position is zeroed afterwards
			// to snap the effect onto the anchor. Rotation and scale are left as they come out.
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			// Tracked here so Unload can destroy it.
			instanciatedGameobjects.Add(obj);
		}
		
		// wheels
		for(int i = 0; i < wheelFLPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (wheelFLPrefabs[i]);
			obj.transform.parent = wheelFL;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		for(int i = 0; i < wheelFRPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (wheelFRPrefabs[i]);
			obj.transform.parent = wheelFR;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		for(int i = 0; i < wheelBLPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (wheelBLPrefabs[i]);
			obj.transform.parent = wheelBL;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		for(int i = 0; i < wheelBRPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (wheelBRPrefabs[i]);
			obj.transform.parent = wheelBR;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		// lights
		for(int i = 0; i < lightFLPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (lightFLPrefabs[i]);
			obj.transform.parent = lightFL;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		for(int i = 0; i < lightFRPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (lightFRPrefabs[i]);
			obj.transform.parent = lightFR;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		for(int i = 0; i < lightBLPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (lightBLPrefabs[i]);
			obj.transform.parent = lightBL;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
		
		for(int i = 0; i < lightBRPrefabs.Length; ++i)
		{
			GameObject obj = (GameObject) Instantiate (lightBRPrefabs[i]);
			obj.transform.parent = lightBR;
			obj.transform.localPosition = Vector3.zero;
			instanciatedGameobjects.Add(obj);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the objects still exist for the rest of
	/// this frame.
	/// </summary>
	public void Unload()
	{
		foreach(GameObject obj in instanciatedGameobjects)
		{
			Destroy(obj);
		}
	}
}
