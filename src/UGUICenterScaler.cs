using UnityEngine;

/// <summary>
/// Groups the centre rects of a scene that share one scale.
/// </summary>
public class UGUICenterScaler : MonoBehaviour
{
	public RectTransform[] rtfmCenterArray;

	void Awake()
	{
		// Without assigned rects the scaler's own rect is the centre.
		if (rtfmCenterArray == null || rtfmCenterArray.Length == 0)
		{
			rtfmCenterArray = new RectTransform[] { GetComponent<RectTransform>() };
		}
	}
}
