// Stand-in for the Unity engine's WWW (headless): there is no network, so every request is done at once with an error.
namespace UnityEngine
{
	public class WWW
	{
		private readonly string m_Url;

		public WWW(string url)
		{
			m_Url = url;
			Debug.LogWarning("WWW: no network in this build; request to '" + url + "' fails.");
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public string error
		{
			get { return "Cannot connect to destination host (no network in this build)"; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}

		public string text
		{
			get { return ""; }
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
