using UnityEngine;
using TMPro;

public class LocalizableTextMeshProUGUI : TextMeshProUGUI
{
    public bool useLocalizationUI = true;

    //SerializeField 속성을 가지고있는 변수가 그대로 있는경우 수정 후 재시작시 기존 내용 때문에 반영이 안되는 문제가 발생해서 수정
    private bool __wasTranslated = false;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Skipped in the editor so the source key in text is not replaced.
        if (Application.isPlaying == false)
            return;

        if (useLocalizationUI && __wasTranslated == false)
        {
            Translate();
            __wasTranslated = true;
        }
    }

    private void Translate()
    {
        // The current text is used as the lookup key.
        text = LocalizationByUI.GetUITable(text);
    }

    public string LocalizationText
    {
        get { return text; }
        set
        {
            // The value is looked up in the general table rather than shown as given.
            text = LocalizationGeneral.GetGeneralTable(value);
        }
    }
}
