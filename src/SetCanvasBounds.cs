/*
 * Fits the attached RectTransform to the device safe area once at start, or in CUSTOM mode adds
 * the inspector values to its position, size and edges. ApplySafeArea chooses the path: CUSTOM
 * goes to CustomMaker. Otherwise judgeModel checks whether the anchors stretch, and only a
 * stretching rect has its anchors rewritten as screen fractions of the safe area.
 */
using UnityEngine;

/// <summary>
/// 如果需要修改,我们也可以做到
/// 自定义调整
/// anchoredPosition:修改位置
/// rect.sizeDelta：修改宽高
/// rect.offsetMin 修改左下角锚点
/// rect.offsetMax 修改右上角锚点的
/// </summary>

public class SetCanvasBounds : MonoBehaviour
{
    public enum ChangeModel
    {
        NOMARL,//正常变换，就是让ui适配刘海屏
        CUSTOM,//自定义变换
    }
    [SerializeField]
    public ChangeModel changemodel = ChangeModel.NOMARL;
    [System.Serializable]
    //调整锚点左下角Pivot 右上角Pivot
    public class RectangleRect
    {
        [Header("set RectangleRect")]
        public float Left;//左最小锚点 同我们界面中的left
        public float Top;//右边最大的锚点 顶部 top
        public float Right;
        public float Bottom;
    }
    public RectangleRect SetRectangleRect;
    [System.Serializable]
    public class WidthAndHeight
    {
        public float Width;
        public float Height;
    }
    public WidthAndHeight SetWidthAndHeight;
    [System.Serializable]
    public class PostionPos
    {
        public float X;
        public float Y;
        public float Z;
    }
    public PostionPos SetPostionPos;
    private enum RectTransformModel
    {
        STRETCH,//延伸
        UN_STRETCH//不延伸
    }
    // Use this for initialization
    void Start()
    {
        ApplySafeArea(Screen.safeArea);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Converts the safe area from pixels to normalized anchors. Example: on a 1125x2436 screen
    /// with the safe area at (0,102) and sized 1125x2232, anchorMin becomes (0, 0.0419) and
    /// anchorMax becomes (1, 0.958). A rect anchored to a single point is left as it is.
    /// </summary>
    private void ApplySafeArea(Rect area)
    {
        if (changemodel == ChangeModel.CUSTOM)
        {
            CustomMaker();
            return;
        }
        RectTransform rect = transform.GetComponent<RectTransform>();
        if (judgeModel(rect) == RectTransformModel.STRETCH)
        {
            rect.anchorMin = new Vector2(area.position.x / Screen.width, area.position.y / Screen.height);
            rect.anchorMax = new Vector2((area.position.x + area.size.x) / Screen.width, (area.position.y + area.size.y) / Screen.height);
        }
    }
    /// <summary>
    /// Each value is added to the current one, so it builds on the layout set in the editor.
    /// offsetMin and offsetMax are applied after sizeDelta, so the edge offsets also change the
    /// size that was just set.
    /// </summary>
    private void CustomMaker()
    {
        Debug.Log("CustomMaker....");
        RectTransform rect = null;
        if (transform.GetComponent<RectTransform>() != null)
        {
            rect = transform.GetComponent<RectTransform>();
        }
        rect.anchoredPosition += new Vector2(SetPostionPos.X, SetPostionPos.Y);
        rect.sizeDelta += new Vector2(SetWidthAndHeight.Width, SetWidthAndHeight.Height);
        rect.offsetMin += new Vector2(SetRectangleRect.Left, SetRectangleRect.Bottom);
        rect.offsetMax += new Vector2(SetRectangleRect.Right, SetRectangleRect.Top);
    }
    //根据运算 判断主要使用哪种
    private RectTransformModel judgeModel(RectTransform rect)
    {
        // A rect counts as UN_STRETCH only when min and max anchors match on both axes. Stretching
        // along either axis alone gives STRETCH.
        if (rect.anchorMax.x == rect.anchorMin.x)
        {
            if (rect.anchorMax.y == rect.anchorMin.y)
            {
                return RectTransformModel.UN_STRETCH;
            }
        }
        return RectTransformModel.STRETCH;
    }
}
