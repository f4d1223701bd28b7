/*
 * Sets desp to a localized hint for each of three tutorial steps: dragging, releasing, then
 * filling a row. The third step also shows the start button.
 */
using UnityEngine;
using TMPro;
using Mgl;

public class TTLAnimationController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI desp;
    [SerializeField]
    private GameObject startBtn;

    public void OnTextChangeOne()
    {
        desp.text = I18n.Instance.__("水平拖动");
    }

    public void OnTextChangeTwo()
    {
        desp.text = I18n.Instance.__("松开");
    }

    public void OnTextChangeThree()
    {
        startBtn.SetActive(true);
        desp.text = I18n.Instance.__("填满整行\n不需要匹配颜色");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
