using UnityEngine;

/// <summary>
/// Groups the centre rects of a scene that share one scale.
/// </summary>
public class UGUICenterScaler : MonoBehaviour
{
	public RectTransform[] rtfmCenterArray;
}
