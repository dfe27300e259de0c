// Stand-in for UnityEngine.Camera and UnityEngine.Canvas (Unity engine core): nothing is drawn; a camera
// keeps its projection settings and converts points between world, viewport and screen space from its
// transform (orthographic or perspective), with the screen size of Screen.
using System;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		float? m_Aspect;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;

		// Width over height: the screen's unless set.
		public float aspect
		{
			get { return m_Aspect ?? (float)pixelWidth / pixelHeight; }
			set { m_Aspect = value; }
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera of the scene tagged "MainCamera", or null.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		// Half the width and height of the view at distance z in front of the camera.
		Vector2 HalfExtent(float z)
		{
			float halfHeight = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		// Viewport (0..1 across the view, z the distance in front of the camera) to world.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(local.z);
			return new Vector3(local.x / (2f * half.x) + 0.5f, local.y / (2f * half.y) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}

	public partial class Canvas : Behaviour
	{
		public float planeDistance { get; set; } = 100f;
	}
}
