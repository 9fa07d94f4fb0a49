/*
 * Static helpers and extension methods for arrays, 2D grids, vectors, transforms, tk2d sprites,
 * RectTransforms and HOTween tweens, plus thin wrappers around the wallet, ad manager and shop.
 * The helpers are mostly independent, but some route through each other: SetActiveAll goes through
 * SetActiveOptimizely, Find2D scans with ForEach2D, and the tk2dUIItem overload of SetToEnable
 * hands off to the Transform overload. The only shared state is the two readonly tint colours used
 * by SetToEnable. The ad helpers check DefineHelper.IsEditor first and skip the real ad calls in
 * the editor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;

public static class CBUtility
{
    #region 생성자

    public static bool IsGardeDexProgrammer()
    {
        // Returns false unconditionally; no input or state affects the result.
        return false;
    }

    #endregion // 생성자

    #region 배열.
    /// <summary>
    /// 배열을 복사합니다. [방법 확실치 않음.]
    /// </summary>
    public static T[,] Copy<T>(this T[,] src)
    {
        // Copies element by element, so reference-type elements end up shared by both arrays
        // rather than cloned; a null source throws on GetLength.
        int row = src.GetLength(0);
        int col = src.GetLength(1);

        T[,] result = new T[row, col];

        for (int i = 0; i < row; ++i)
        {
            for (int k = 0; k < col; ++k)
            {
                result[i, k] = src[i, k];
            }
        }
        return result;
    }

    /// <summary>
    /// 배열에 특정 객체가 같은것이 있는지 확인합니다.
    /// </summary>
	public static bool ContainsInArray<T>(this T[] arr, T toCompare) where T : class
    {
        for (int i = 0, count = arr.Length; i < count; ++i)
        {
            // Because T is constrained to class, == here is reference equality, so two distinct
            // but equal objects do not count as a match.
            if (arr[i] == toCompare)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 리스트에 특정 객체가 같은것이 있는지 확인합니다. GUID 같이 같은지 비교 시 CompareTo( ) 를 이용하여 비교합니다.
    /// </summary>
    public static bool Contains<T>(this T item, params T[] toCompareArray) where T : IComparable
    {
        // A null or empty array gives false; a match is any element whose CompareTo returns 0, so
        // 5.Contains(3, 5) is true.
        if (toCompareArray == null)
            return false;

        for (int i = 0, count = toCompareArray.Length; i < count; ++i)
        {
            if (item.CompareTo(toCompareArray[i]) == 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 배열에 있는 모든 게임오브젝트의 활성 상태를 설정합니다.
    /// </summary>
	public static void SetActiveAll(this GameObject[] objTarget, bool active)
    {
        if (objTarget == null)
            return;

        for (int i = 0; i < objTarget.Length; ++i)
        {
            // Null slots are skipped, and SetActiveOptimizely avoids calling SetActive on objects
            // already in the requested state.
            if (objTarget[i] == null)
                continue;

            objTarget[i].SetActiveOptimizely(active);
        }
    }

    /// <summary>
    /// 배열에 특정값으로 모두 셋팅합니다.
    /// </summary>
    public static void SetForEach<T>(this T[] array, T setValue)
    {
        if (array == null)
            return;

        // For a reference type every slot receives the same instance.
        for (int i = 0, count = array.Length; i < count; ++i)
            array[i] = setValue;
    }

    /// <summary>
    /// 지역좌표를 월드좌표로 변환합니다.
    /// </summary>
    public static Vector3 ConvertLocalToWorldPos(this Transform tfmTarget, Vector3 offset, Transform tfmCheckToBreak = null)
    {
        // Sums localPosition up the parent chain, ignoring rotation and scale. Example: local
        // (1,0,0), offset (0,1,0), parent local (2,0,0) under an unpositioned root gives (3,1,0).
        // If tfmCheckToBreak is an ancestor, its own position is not added, so the result is
        // relative to it; otherwise the walk runs to the root.
        Vector3 posLocal = tfmTarget.localPosition;

        posLocal += offset;

        tfmTarget = tfmTarget.parent;
        while (tfmTarget != null)
        {
            if (tfmCheckToBreak != null && tfmCheckToBreak == tfmTarget)
                break;

            posLocal += tfmTarget.localPosition;
            tfmTarget = tfmTarget.parent;
        }

        return posLocal;
    }
    #endregion

    #region Util

    /// <summary>
    /// 회색(맹점) 처리
    /// Text, Sprite 지원
    /// </summary>
    private static readonly Color ACTIVE_COLOR = new Color(1f, 1f, 1f);
    /// <summary>
    /// Both colours are built with three components, so alpha is 1 and SetToEnable leaves sprites
    /// and text fully opaque in both states.
    /// </summary>
    private static readonly Color DEACTIVE_COLOR = new Color(0.5f, 0.5f, 0.5f);

    public static void SetToEnable(this tk2dUIItem item, bool enable, bool includeChild = false)
    {
        SetToEnable(item.transform, enable, includeChild);
    }

    public static void SetToEnable(this Transform tfmTarget, bool enable, bool includeChild = false)
    {
        // Each component is checked on its own: a sprite and a text mesh are tinted white or half
        // grey, and a BoxCollider is switched on or off; missing components are simply skipped.
        tk2dBaseSprite sprite = tfmTarget.GetComponent<tk2dBaseSprite>();
        if (sprite != null)
        {
            ColorLog.LogBlue("SetToEnable : " + tfmTarget.gameObject.name + "," + enable);
            sprite.color = enable ? CBUtility.ACTIVE_COLOR : CBUtility.DEACTIVE_COLOR;
        }

        tk2dTextMesh text = tfmTarget.GetComponent<tk2dTextMesh>();
        if (text != null)
        {
            ColorLog.LogBlue("SetToEnable : " + tfmTarget.gameObject.name + "," + enable);
            text.color = enable ? CBUtility.ACTIVE_COLOR : CBUtility.DEACTIVE_COLOR;
        }

        BoxCollider col = tfmTarget.GetComponent<BoxCollider>();
        if (col != null)
            col.enabled = enable;

        if (!includeChild)
            return;

        // Recursion passes includeChild on, so the whole subtree is processed depth first.
        for (int i = 0, count = tfmTarget.childCount; i < count; ++i)
            SetToEnable(tfmTarget.GetChild(i), enable, includeChild);
    }

    #endregion // Util

    public static void DoCrash()
    {
        // Asks Crashlytics to force a crash.
        Fabric.Crashlytics.Crashlytics.Crash();
    }
    #region string

    public static string Append(this string str, params string[] args)
    {
        // With null args the string comes back unchanged; null entries inside args are
        // concatenated as empty.
        if (args == null)
            return str;

        return str + string.Concat(args);
    }

    #endregion // string

    #region Vector3
    /// <summary>
    /// Vector3 is a struct, so these helpers change a copy and return it; the caller's variable
    /// changes only when it is reassigned.
    /// </summary>
    public static Vector3 SetX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }
    public static Vector3 AddY(this Vector3 v, float y)
    {
        v.y += y;
        return v;
    }
    #endregion

    #region Vector2
    public static Vector2 SetX(this Vector2 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector2 SetY(this Vector2 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector2 AddX(this Vector2 v, float x)
    {
        v.x += x;
        return v;
    }

    public static Vector2 AddY(this Vector2 v, float y)
    {
        v.y += y;
        return v;
    }

    public static Vector2 Rotate(this Vector2 v, float angle)
    {
        // Rotates counterclockwise by an angle given in degrees, using the standard 2D rotation
        // matrix. Example: (1,0) at 90 gives roughly (0,1).
        float sinAngle = Mathf.Sin(angle * Mathf.Deg2Rad);
        float cosAngle = Mathf.Cos(angle * Mathf.Deg2Rad);

        // The original components are saved so the y formula still uses the old x after v.x is
        // overwritten.
        float x = v.x;
        float y = v.y;

        v.x = cosAngle * x - sinAngle * y;
        v.y = sinAngle * x + cosAngle * y;
        return v;
    }
    #endregion

    #region 2D 시퀀스 메소드 확장

    /// <summary>
    /// 안에 있는 아이템들이 null 이 아니면 전달받은 액션을 실행합니다.
    /// </summary>
    public static void SafeArrayForEach<T>(this T[] array, Action<T> action)
    {
        if (array == null)
            return;

        Array.ForEach(array, (item) =>
        {
            // Null items are skipped and the action runs only for the rest.
            if (item != null)
                action.Invoke(item);
        });
    }

    /// <summary>
    /// 2중배열에 있는 것을 모두 특정 동작을 하도록 합니다.
    /// </summary>
    public static void ForEach2D<T>(this T[,] array2d, Action<T> action)
    {
        int row = array2d.GetLength(0);
        int column = array2d.GetLength(1);

        for (int r = 0; r < row; ++r)
        {
            for (int c = 0; c < column; ++c)
            {
                // Visits elements row by row and skips nulls; for value types the null check never
                // filters anything.
                if (array2d[r, c] != null)
                    action.Invoke(array2d[r, c]);
            }
        }
    }

    /// <summary>
    /// 2중배열 내에 특정 타입에 있는 것 중 조건을 충족하는 것을 찾습니다. 리턴값이 Null (null) 이면 찾지 못한 것 입니다.
    /// </summary>
    public static T Find2D<T>(this T[,] array2d, Func<T, bool> predicate) where T : class
    {
        T result = null;
        // The scan does not stop at a match, so the last match in row order wins. For
        // [[a,b],[c,d]] with b and c matching, the result is c. A null predicate gives null.
        array2d.ForEach2D((item) =>
        {
            if (predicate != null && predicate.Invoke(item))
                result = item;
        });

        return result;
    }
    #endregion // 2D 시퀀스 메소드 확장

    public static void AddIfNotContains<T>(this List<T> list, T item)
    {
        // Uses the list's default equality and a linear search on every call.
        if (!list.Contains(item))
            list.Add(item);
    }


    #region 게임오브젝트 관련
    /// <summary>
    /// 이미 같은 상태이면 SetActive 를 호출하지 않는 액티브 셋팅.
    /// </summary>
    public static void SetActiveOptimizely(this GameObject objTarget, bool active)
    {
        if (objTarget == null)
            return;

        // activeSelf is the object's own flag, so an object that is inactive only because of its
        // parent still counts as matching.
        if (objTarget.activeSelf == active)
            return;

        objTarget.SetActive(active);
    }

    #endregion // 게임오브젝트 관련


    #region Line Renderer
    /// <summary>
    /// LineRenderer 의 StartColor, EndColor 를 동시에 설정합니다.
    /// </summary>
    public static void SetAllColor(this LineRenderer renderer, Color color)
    {
        renderer.startColor = color;
        renderer.endColor = color;
    }
    #endregion // Line Renderer


    #region RectTransform
    /// <summary>
    /// 위치를 변경하지 않고 피벗만 변경합니다.
    /// </summary>
    public static void SetPivotWithoutChangingPosition(this RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null)
            return;

        // Moves localPosition by the pivot change times the rect size, so the rect stays in place.
        // Example: size (100,50) with pivot going from (0.5,0.5) to (0,0) subtracts (50,25). Own
        // scale and rotation are not applied.
        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    public static Vector3 RectTransformToScreenSpace(this RectTransform rtfmRect, Camera cam)
    {
        // Projects the pivot's world position; the Vector2 result is widened to a Vector3 with z
        // 0.
        return RectTransformUtility.WorldToScreenPoint(cam, rtfmRect.position);
    }

    /// <summary>
    /// 함수를 사용하면 3D 공간의 RectTransform 을 조회하여 2D 공간의 Rect 영역을 반환 합니다.
    /// </summary>
    public static Rect RectTransformToScreenSpace(this RectTransform tfmRect)
    {
        // The size is scaled by lossyScale and the rect is centred on the pivot's world position.
        // It matches the visible area only with a (0.5,0.5) pivot and no rotation, and it is in
        // world units, not pixels.
        Vector2 size = Vector2.Scale(tfmRect.rect.size, tfmRect.lossyScale);
        return new Rect((Vector2)tfmRect.position - (size * 0.5f), size);
    }
    #endregion Rect transform.

    public static void DisplayDialogInEditor(string title, string content, string message)
    {
    }

    public static void JsonToBinary()
    {
    }

    public static Tweener BounceInLocal(this GameObject go, float offsetY, int count, float period = 0.2f, string tweenId = null)
    {
        // Finishing any running tweens on the transform first means the base position is read at
        // rest rather than mid-bounce.
        HOTween.Complete(go.transform);

        Vector3 localPos = go.transform.localPosition;
        Vector3 offsetLocalPos = localPos;
        offsetLocalPos.y += offsetY;

        // Each loop runs base, up by offsetY, then back, over period seconds. Example: offsetY 10,
        // count 3, period 0.2 gives three hops in 0.6 s.
        TweenParms tweenParms = new TweenParms().Prop("localPosition", new PlugVector3Path(new Vector3[] { localPos, offsetLocalPos, localPos }, false, PathType.Linear))
            .Ease(EaseType.EaseOutBounce, 10f).Loops(count);
        if (tweenId != null)
            tweenParms.Id(tweenId);

        return HOTween.To(go.transform, period, tweenParms);
    }

    #region 광고
    public static void Gain(string item, int count)
    {
        // Only the log is editor-only; the wallet gain happens everywhere.
        if (DefineHelper.IsEditor)
            UberDebug.LogChannel("wallet gain", string.Format("[item:{0}], [count:{1}]", item, count) );

        Wallet.Gain(item, count);
    }

    public static void ShowVideo(string zone, Action<bool> onClose = null, int level = 0)
    {
        // In the editor no ad is shown: onClose receives true at once, and zone and level are
        // ignored.
        if (DefineHelper.IsEditor)
        {
            if (onClose != null)
                onClose(true);
            return;
        }

        AdManager.ShowVideo(zone, onClose, level);
    }

    public static bool IsPossibleToShowVideo()
    {
        if (DefineHelper.IsEditor)
            return true;
        return AdManager.IsPossibleToShowVideo();
    }
    #endregion // 광고

    #region 상품
    /// <summary>
    /// Shop Item의 가격 not in ID
    /// </summary>
    /// <param name="itemName"></param>
    public static string GetItemPrice(string itemName)
    {

        string price = string.Empty;
        // Prefers the server price and falls back to the local price only when the server price is
        // exactly empty; a null server price is returned as null. The item is looked up twice.
        price = UncleBill.GetShopItemByID(itemName).serverPrice;
        if (string.Empty.Equals(price))
        {
            price = UncleBill.GetShopItemByID(itemName).price;
        }

        return price;
    }
    #endregion // 상품

    #region 배너
    // 배너 광고를 사용하면 컨텐츠 영역이 잘리는 문제가 있습니다.
    // 이를 해결하기 위해 Canvas의 frame width를 증가 시키는 방식을 사용합니다.
    // 증가된 높이만큼 컨텐츠가 밀리므로 버튼 위치 등을 조절해야 합니다.
    // Frame Height = AdManager.GetBannerHeightInPixel() / UnityEngine.Screen.height * Canvas height
    public static float GetBannerHeightInUGUIUnit(Canvas canvas)
    {
        // Converts the banner's share of screen height into canvas units. Example: a 150 px banner
        // on a 1920 px screen with a canvas sizeDelta.y of 1280 gives 100.
        float bannerHeightInPixel = AdManager.GetBannerHeightInPixel();
        float f = bannerHeightInPixel / UnityEngine.Screen.height;
        float canvasFrameHeight = canvas.GetComponent<RectTransform>().sizeDelta.y;
        return canvasFrameHeight * f;
    }
    #endregion // 배너
}
