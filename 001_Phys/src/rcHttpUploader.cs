using System;
using UnityEngine;

/// <summary>
/// Uploads a file to a web server (the settings screen sends save files for support). This
/// build makes no network connections, so every upload reports failure to its callback on the
/// next frame.
/// </summary>
public class rcHttpUploader : MonoBehaviour
{
	private Action<bool> m_PendingCallback;

	/// <summary>
	/// zUploadURL takes the file zFilePath under the name zUploadName with type zMimeType;
	/// zResultURL is where the uploaded file can be fetched. zCallback is told whether it worked.
	/// </summary>
	public void StartUpload(string zUploadURL, string zFilePath, string zUploadName, string zMimeType, string zResultURL, Action<bool> zCallback)
	{
		Debug.Log("rcHttpUploader: no network in this build, not uploading " + zUploadName + " to " + zUploadURL);
		m_PendingCallback = zCallback;
	}

	private void Update()
	{
		if (m_PendingCallback != null)
		{
			Action<bool> callback = m_PendingCallback;
			m_PendingCallback = null;
			callback(false);
		}
	}
}
