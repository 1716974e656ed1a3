/*
 * Base class for start screens. Unity's Awake and Update forward to virtual hooks, and Activate
 * and Deactivate do nothing until overridden. loadBackground lets subclasses swap the background
 * texture resource. m_enabled is the shared flag that subclasses use so that repeated Activate or
 * Deactivate calls do nothing.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////
public class rcRTMStartScreen : MonoBehaviour
{
	public TextureResourceLoader m_Background;
	protected bool m_enabled = false;
	

	////////////////////////////////////////////////////////////////////////////////////////
	void Awake()								{ AwakeVirtual();	}
	/// <summary>
	/// Subclasses override this hook instead of declaring their own Awake, since Unity calls the
	/// Awake above.
	/// </summary>
	protected virtual void AwakeVirtual()		{					}
	////////////////////////////////////////////////////////////////////////////////////////
	void Update()								{ UpdateVirtual();	}
	protected virtual void UpdateVirtual()      {					}
	////////////////////////////////////////////////////////////////////////////////////////
	public virtual void Activate() 				{	}
	public virtual void Deactivate()			{	}

	////////////////////////////////////////////////////////////////////////////////////////
	protected void loadBackground()
	{
		if(rcObjectMgr.playerSettings.Region == "USA")
		{
			m_Background.ChangeResource("AlternateLoadingScreen/loading_ZalneRen");
		}
		else
		{
			m_Background.ChangeResource("AlternateLoadingScreen/loading_ZalneRen");
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	protected void unloadBackground()
	{
	}
}
