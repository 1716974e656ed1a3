// Stand-in for the Unity engine's Camera (headless): keeps its settings and does the real projection maths between world, viewport and screen; renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_All = new List<Camera>();

		Matrix4x4 m_Projection;
		bool m_CustomProjection;

		public Camera()
		{
			s_All.Add(this);
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>The normalised viewport rectangle on the screen (or target texture).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>No camera is rendering in the stand-in, so there is no current one.</summary>
		public static Camera current { get { return null; } }

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Enabled())
				{
					if (c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static int allCamerasCount { get { return Enabled().Count; } }

		public static int GetAllCameras(Camera[] cameras)
		{
			List<Camera> list = Enabled();
			int n = Math.Min(list.Count, cameras.Length);
			for (int i = 0; i < n; i++) cameras[i] = list[i];
			return n;
		}

		static List<Camera> Enabled()
		{
			s_All.RemoveAll(c => c == null);
			List<Camera> list = new List<Camera>();
			foreach (Camera c in s_All)
			{
				if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) list.Add(c);
			}
			return list;
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public float pixelWidth { get { return TargetWidth * rect.width; } }
		public float pixelHeight { get { return TargetHeight * rect.height; } }
		float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		/// <summary>The set matrix, or one built from fieldOfView/orthographicSize, aspect and clip planes.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_CustomProjection) return m_Projection;
				if (orthographic)
				{
					float h = orthographicSize;
					float w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				m_Projection = value;
				m_CustomProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			m_CustomProjection = false;
		}

		/// <summary>World to camera space: the camera looks down its -z, as in the engine.</summary>
		Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Transform t = transform;
				Matrix4x4 world = Matrix4x4.TRS(t.position, t.rotation, Vector3.one);
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * world.inverse;
			}
		}

		/// <summary>x, y in 0..1 across the viewport; z is the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
			float w = clip.w != 0f ? clip.w : 1E-07f;
			return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -cam.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(rect.x * TargetWidth + v.x * pixelWidth, rect.y * TargetHeight + v.y * pixelHeight, v.z);
		}

		/// <summary>z of the point is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			// unproject the near and far points of that viewport position, then take the one at the wanted depth
			Matrix4x4 inv = projectionMatrix.inverse;
			float nx = position.x * 2f - 1f;
			float ny = position.y * 2f - 1f;
			Vector3 a = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 b = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			float dz = b.z - a.z;
			float s = dz != 0f ? (-position.z - a.z) / dz : 0f;
			Vector3 cam = a + (b - a) * s;
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(cam);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float pw = pixelWidth;
			float ph = pixelHeight;
			Vector3 v = new Vector3(pw != 0f ? (position.x - rect.x * TargetWidth) / pw : 0f, ph != 0f ? (position.y - rect.y * TargetHeight) / ph : 0f, position.z);
			return ViewportToWorldPoint(v);
		}

		/// <summary>A ray from the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}

		/// <summary>Nothing is drawn headless.</summary>
		public void Render()
		{
		}

		/// <summary>Nothing is drawn headless, so no cubemap face is rendered.</summary>
		public bool RenderToCubemap(RenderTexture rt, int faceMask)
		{
			return false;
		}
	}
}
