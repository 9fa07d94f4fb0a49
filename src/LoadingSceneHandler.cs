/*
 * Stretches the background to cover the canvas, then starts loading the Play scene. EU users who
 * have not agreed to GDPR see the GDPR dialog first.
 */
using System;
using PriveLio;
using UnityEngine;

public class LoadingSceneHandler : MonoBehaviour
{
    public Canvas canvasRoot;

    public RectTransform rtfmBackground;

    private void Start()
    {
        this.FitBackground();

        System.Action doLoad = () =>
        {
            DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "IN");

            Application.LoadLevelAsync("Play");

            Handheld.StartActivityIndicator();
        };

        // NOTE: GDPR check.
        if (BMGDPR.IsEU() && PriveLio.Platform.IsGDPRAgreed == false)
        {
            BMGDPR.ShowGDPR(
                null,
                (bool result) =>
                {
                    // The dialog's answer is ignored, so loading proceeds whatever the result.
                    doLoad();
                });
        }
        else
        {
            doLoad();
        }
    }

    [ContextMenu("Fit")]
    private void FitBackground()
    {
        RectTransform rtfm = this.canvasRoot.GetComponent<RectTransform>();
        float designMaxWidth = 0.768f;
        float designMaxHeight = 1.28f;
        float ratioWidth = rtfm.sizeDelta.x / designMaxWidth;
        float ratioHeight = rtfm.sizeDelta.y / designMaxHeight;
        // Taking the larger ratio covers both axes. For example, a 1080x1920 canvas gives ratios
        // of 1406.25 and 1500, so the background becomes 1152x1920 and overflows horizontally.
        float maxRatio = Mathf.Max(ratioWidth, ratioHeight);

        Debug.Log(ratioWidth + "," + ratioHeight);

        this.rtfmBackground.sizeDelta =
            new Vector2(designMaxWidth * maxRatio, designMaxHeight * maxRatio);
    }
}
