using UnityEngine;

namespace PlayShared
{
	/// <summary>
	/// The drawer of the springing line the cursor leaves while tweening; the cursor only holds it.
	/// </summary>
	public class TangleTangle : MonoBehaviour
	{
	}
}
