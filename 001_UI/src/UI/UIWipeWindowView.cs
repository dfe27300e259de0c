using UnityEngine;

namespace UI
{
	/// <summary>
	/// The picture-in-picture window: its camera follows a fired missile, or looks at the point where a net lies.
	/// </summary>
	public class UIWipeWindowView : UIView
	{
		[SerializeField]
		Camera wipeCamera;

		[SerializeField]
		GameObject window;

		Transform target;

		public bool isActive { get; private set; }

		public void SetCameraPosition(Vector3 position)
		{
			target = null;
			MoveCamera(position);
		}

		public void SetTarget(Rigidbody2D rigidbody2d)
		{
			target = rigidbody2d != null ? rigidbody2d.transform : null;
		}

		public override void Show(params object[] input)
		{
			isActive = true;
			window.SafeSetActive(true);
		}

		public override void Hide()
		{
			isActive = false;
			target = null;
			window.SafeSetActive(false);
		}

		void LateUpdate()
		{
			if (isActive && target != null) { MoveCamera(target.position); }
		}

		void MoveCamera(Vector3 position)
		{
			if (wipeCamera != null)
			{
				wipeCamera.transform.position = new Vector3(position.x, position.y, wipeCamera.transform.position.z);
			}
		}
	}
}
