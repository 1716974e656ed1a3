using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Uploads a file to a web server (the settings screen sends save files for support): the file
/// goes up as a form post, and the callback hears whether the server took it.
/// </summary>
public class rcHttpUploader : MonoBehaviour
{
	/// <summary>
	/// zUploadURL takes the file zFilePath under the name zUploadName with type zMimeType;
	/// zResultURL is where the uploaded file can be fetched. zCallback is told whether it worked.
	/// </summary>
	public void StartUpload(string zUploadURL, string zFilePath, string zUploadName, string zMimeType, string zResultURL, Action<bool> zCallback)
	{
		StartCoroutine(Upload_Coroutine(zUploadURL, zFilePath, zUploadName, zMimeType, zResultURL, zCallback));
	}

	private IEnumerator Upload_Coroutine(string zUploadURL, string zFilePath, string zUploadName, string zMimeType, string zResultURL, Action<bool> zCallback)
	{
		WWWForm form = new WWWForm();
		form.AddBinaryData(zUploadName, File.ReadAllBytes(zFilePath), zUploadName, zMimeType);

		WWW www = new WWW(zUploadURL, form);
		yield return www;

		if (www.error == null)
		{
			Debug.Log("rcHttpUploader: sent " + zUploadName + " to " + zResultURL + zUploadName);
		}
		else
		{
			Debug.LogWarning("rcHttpUploader: could not send " + zUploadName + " to " + zUploadURL + ": " + www.error);
		}
		zCallback(www.error == null);
	}
}
