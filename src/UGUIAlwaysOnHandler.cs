using System;
using UnityEngine;

/// <summary>
/// The screen-wide layer over every view: a curtain that fades the screen out (dark) and in.
/// </summary>
public class UGUIAlwaysOnHandler : MonoBehaviour
{
	public const float DEFAULT_FADE_DURATION = 0.3f;

	/// <summary>
	/// 0 when the screen is clear, 1 when it is dark.
	/// </summary>
	public float CurtainAlpha { get; private set; }

	private float __targetAlpha;
	private float __alphaPerSecond;

	/// <summary>
	/// A rect over the whole screen, in world units.
	/// </summary>
	public RectTransform rtfmStretchedCameraSpace
	{
		get
		{
			RectTransform rtfm = GetComponent<RectTransform>();
			rtfm.pivot = new Vector2(0.5f, 0.5f);
			rtfm.sizeDelta = new Vector2(Screen.width, Screen.height);
			rtfm.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			return rtfm;
		}
	}

	/// <summary>
	/// Darkens the screen over duration seconds; at once when duration is not positive.
	/// </summary>
	public void FadeOut(float duration = DEFAULT_FADE_DURATION)
	{
		FadeTo(1f, duration);
	}

	/// <summary>
	/// Clears the screen over duration seconds; at once when duration is not positive.
	/// </summary>
	public void FadeIn(float duration = DEFAULT_FADE_DURATION)
	{
		FadeTo(0f, duration);
	}

	private void FadeTo(float alpha, float duration)
	{
		__targetAlpha = alpha;
		if (duration <= 0f)
		{
			CurtainAlpha = alpha;
			return;
		}
		__alphaPerSecond = 1f / duration;
	}

	void Update()
	{
		float step = __alphaPerSecond * Time.deltaTime;
		if (Math.Abs(__targetAlpha - CurtainAlpha) <= step)
			CurtainAlpha = __targetAlpha;
		else
			CurtainAlpha += (__targetAlpha > CurtainAlpha) ? step : -step;
	}
}
