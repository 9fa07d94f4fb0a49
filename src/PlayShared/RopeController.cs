using UnityEngine;

namespace PlayShared
{
	/// <summary>
	/// A rope line drawn by a LineRenderer from one dot object to another.
	/// </summary>
	public class RopeController : MonoBehaviour
	{
		public LineRenderer lineRenderer;
		public bool isInitLine;

		/// <summary>
		/// Binds the rope between the two objects; top and bottom are its end points.
		/// </summary>
		public void SetLine(GameObject fromObj, GameObject toObj, Vector3 top, Vector3 bottom)
		{
			lineRenderer.positionCount = 2;
			lineRenderer.SetPosition(0, top);
			lineRenderer.SetPosition(1, bottom);
			isInitLine = true;
		}
	}
}
