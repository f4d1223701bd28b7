/*
 * When a label starts, its current text is used as the lookup key, the label is replaced with the
 * translation, and the font shrinks for Portuguese and English. A legacy Text component is checked
 * first, and TextMeshPro only if there is none. This runs once, so the locale must be set before
 * the label starts.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Mgl;

public class LocalizationController : MonoBehaviour {

    private I18n i18n = I18n.Instance;

    // Use this for initialization
	void Start () {
        Text textRef = GetComponent<Text>();
        if (textRef != null) {
            string sourceText = textRef.text;
            string translatedText = i18n.__(sourceText);
            switch (I18n.CurrentLocale) {
                case "pt":
                    // The font size is scaled by 0.9 and floored, so 25 becomes 22 and 40 becomes
                    // 36.
                    textRef.fontSize = Mathf.FloorToInt(textRef.fontSize * 0.9f);
                    break;
                case "en":
                    textRef.fontSize = Mathf.FloorToInt(textRef.fontSize * 0.9f);
                    break;
                default:
                    break;
            }
            // A null lookup keeps the original text, but the font was already resized.
            if (translatedText != null) {
                textRef.text = translatedText;
            }
			
        } else {
			TextMeshProUGUI textMeshPro = GetComponent<TextMeshProUGUI>();
			if (textMeshPro != null) {
				string sourceText = textMeshPro.text;
				string translatedText = i18n.__(sourceText);
				switch (I18n.CurrentLocale) {
					case "pt":
						textMeshPro.fontSize = Mathf.FloorToInt(textMeshPro.fontSize * 0.9f);
						// Portuguese tightens letter spacing to -0.5, while English resets it to
						// 0.
						textMeshPro.characterSpacing = -0.5f;
						break;
                    case "en":
                        textMeshPro.fontSize = Mathf.FloorToInt(textMeshPro.fontSize * 0.9f);
                        textMeshPro.characterSpacing = 0;
                        break;
					default:
						break;
				}
				if (translatedText != null) {
					textMeshPro.text = translatedText;
				}
			}
		}
	}
}
