using UnityEngine;

/// <summary>
/// Sits on a UITexture and loads its picture from Resources on request, so the picture is only in
/// memory while it is shown. The previous picture is unloaded when another is loaded and when the
/// component is destroyed.
/// </summary>
public class TextureResourceLoader : MonoBehaviour
{
	/// <summary>
	/// The widget that shows the loaded picture; found on this GameObject when not set.
	/// </summary>
	public UITexture UITexture;

	private string m_resourcePath;

	private void Awake()
	{
		findTexture();
	}

	/// <summary>
	/// Loads the picture at zPath (a path under Resources, without extension) into the widget.
	/// Asking for the path already shown does nothing.
	/// </summary>
	public void ChangeResource(string zPath)
	{
		findTexture();
		if (m_resourcePath == zPath && UITexture.mainTexture != null)
		{
			return;
		}

		unloadCurrent();
		m_resourcePath = zPath;
		UITexture.mainTexture = Resources.Load<Texture>(zPath);
	}

	public void SetTextureColour(Color zColour)
	{
		findTexture();
		UITexture.color = zColour;
	}

	private void OnDestroy()
	{
		if (UITexture != null)
		{
			unloadCurrent();
		}
	}

	private void unloadCurrent()
	{
		Texture current = UITexture.mainTexture;
		UITexture.mainTexture = null;
		m_resourcePath = null;
		if (current != null)
		{
			Resources.UnloadAsset(current);
		}
	}

	private void findTexture()
	{
		if (UITexture == null)
		{
			UITexture = GetComponent<UITexture>();
		}
	}
}
