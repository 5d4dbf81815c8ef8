/*
 * At start, sets a Text component's string, size and font to the Japanese or English values set in
 * the Inspector. A ◆ in either string becomes a line break.
 */
using UnityEngine;

public class TextLocalizer : MonoBehaviour
{
    [SerializeField]
    private Font fontEnglish;
    [SerializeField]
    private Font fontJapanese;

    [SerializeField]
    private int fontSizeEn;
    [SerializeField]
    private int fontSizeJp;

    [SerializeField]
    private string sEnglish = string.Empty;

    [SerializeField]
    private string sJapanese = string.Empty;
	
    // Use this for initialization
	void Start ()
    {
        UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();

        if (text != null)
        {
            // A size below 1 is treated as unset and falls back to the Text's current size.
            if (fontSizeJp < 1) fontSizeJp = text.fontSize;
            if (fontSizeEn < 1) fontSizeEn = text.fontSize;

            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                // An empty Japanese string leaves the existing text and size unchanged. The
                // English branch has no such check.
                if (sJapanese != string.Empty)
                {
                    string sJpOneLine = sJapanese.Replace("◆", "\n");
                    text.text = sJpOneLine;
                    text.fontSize = fontSizeJp;
                }
            }
            else
            {
                string sEnOneLine = sEnglish.Replace("◆", "\n");
                text.text = sEnOneLine;
                text.fontSize = fontSizeEn;
            }

            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                // Fonts change only when assigned; otherwise the Text keeps its own.
                if (fontJapanese != null)
                {
                    text.font = fontJapanese;
                }
            }
            else
            {
                if (fontEnglish != null)
                {
                    text.font = fontEnglish;
                }
            }
        }
	}
}
