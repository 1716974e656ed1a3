// Stand-in for the Unity engine's WWW (headless): the request goes over HTTP (System.Net.Http, which honours HTTP_PROXY); done when the answer is in.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private readonly string m_Url;
		private readonly Task m_Request;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			m_Request = Send(form);
		}

		// A client a request, so each picks up the proxy in force when it starts (HttpClient.DefaultProxy).
		private async Task Send(WWWForm zForm)
		{
			try
			{
				using (HttpClient client = new HttpClient())
				using (HttpResponseMessage response = zForm == null ? await client.GetAsync(m_Url) : await client.PostAsync(m_Url, zForm.m_Content))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		public bool isDone
		{
			get { return m_Request.IsCompleted; }
		}

		/// <summary>Null until done, and when the request succeeded.</summary>
		public string error
		{
			get { return isDone ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? m_Bytes : new byte[0]; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D blank = new Texture2D(8, 8);
				blank.name = m_Url;
				return blank;
			}
		}
	}
}
