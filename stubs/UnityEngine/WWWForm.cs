// Stand-in for the Unity engine's WWWForm (headless): the fields of a multipart/form-data post, as System.Net.Http content.
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly MultipartFormDataContent m_Content = new MultipartFormDataContent();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			ByteArrayContent file = new ByteArrayContent(contents);
			file.Headers.ContentType = MediaTypeHeaderValue.Parse(mimeType);
			m_Content.Add(file, fieldName, fileName);
		}
	}
}
