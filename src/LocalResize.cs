using TMPro;
using UnityEngine;

/// <summary>
/// Adjusts a TextMeshPro label once at start for the current locale. For pt, text is shrunk and its
/// spacing tightened; for en, spacing is reset to zero. Other locales, and objects without the
/// component, are left unchanged.
/// </summary>
public class LocalResize : MonoBehaviour {
    private Mgl.I18n i18n = Mgl.I18n.Instance;

    // Use this for initialization
    private void Start()
    {
        var pTmpText = GetComponent<TextMeshProUGUI>();
        if (pTmpText != null)
        {
            switch (Mgl.I18n.CurrentLocale)
            {
                case "pt":
                    // The size is rounded down after scaling; for example, 36 becomes 32, since
                    // 32.4 is floored.
                    pTmpText.fontSize = Mathf.FloorToInt(pTmpText.fontSize * 0.9f);
                    pTmpText.characterSpacing = -0.5f;
                    break;
                case "en":
                    pTmpText.fontSize = Mathf.FloorToInt(pTmpText.fontSize * 1.0f);
                    pTmpText.characterSpacing = 0;
                    break;
                default:
                    break;
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
