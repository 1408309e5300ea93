// Stand-in for UnityEngine.Camera (Unity 4.x API): a perspective projection between the screen and the world.
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float[] layerCullDistances = new float[32];

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Engine.scene.Where(go => !go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		/// <summary>
		/// Uses the full screen size, ignores rect, and can't be set; Unity derives it from the
		/// camera's viewport on screen.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>Camera-space direction (z = 1) through a screen point.</summary>
		Vector3 Through(Vector3 screen)
		{
			return new Vector3((screen.x / Screen.width * 2f - 1f) * TanHalf * aspect, (screen.y / Screen.height * 2f - 1f) * TanHalf, 1f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 dir = transform.rotation * Through(position);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (Through(position) * position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((v.x / (v.z * TanHalf * aspect) + 1f) * 0.5f * Screen.width, (v.y / (v.z * TanHalf) + 1f) * 0.5f * Screen.height, v.z);
		}
	}
}
