/*
 * Holds one ParticleSystemID value, set per object, that tags this GameObject.
 */
using UnityEngine;

public class rcRTMVehiclePSType : MonoBehaviour
{
	public enum ParticleSystemID
	{
		NONE,
		Smoke,
		SmokeLarge,
		SmokeDirt,
		Generic
	};
	public ParticleSystemID	m_ParticleSystemID;
}
