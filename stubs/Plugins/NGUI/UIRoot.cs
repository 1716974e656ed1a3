// Stand-in for NGUI's UIRoot (headless): the top of a UI hierarchy and its virtual screen height; nothing is scaled on screen.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static List<UIRoot> s_list = new List<UIRoot>();

	/// <summary>
	/// The height of the virtual screen the UI is laid out in, in UI units.
	/// </summary>
	public int manualHeight = 720;

	/// <summary>
	/// The UI height in use: the fixed manual height (no pixel-perfect scaling headless).
	/// </summary>
	public int activeHeight
	{
		get { return Mathf.Max(2, manualHeight); }
	}

	protected void OnEnable()
	{
		if (!s_list.Contains(this))
		{
			s_list.Add(this);
		}
	}

	protected void OnDisable()
	{
		s_list.Remove(this);
	}

	/// <summary>
	/// Sends the message to every object under every enabled root (used for OnLocalize).
	/// </summary>
	internal static void Broadcast(string zMessage)
	{
		UIRoot[] roots = s_list.ToArray();
		for (int i = 0; i < roots.Length; i++)
		{
			if (roots[i] != null)
			{
				roots[i].gameObject.BroadcastMessage(zMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
