/*
 * Rewrites a UI Text at Start so each character appears on its own line.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextVertical : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        SetVerticalText(GetComponent<Text>().text);
    }

    public void SetVerticalText(string text)
    {
        if (text == null)
            text = string.Empty;
        string tempText = string.Empty;
        // For example, "ABC" becomes "A\nB\nC" with no trailing newline; null or empty input
        // produces an empty string.
        for (int i = 0; i < text.Length; i++)
        {
            if (i != text.Length - 1)
                tempText += text.Substring(i, 1) + "\n";
            else
                tempText += text.Substring(i, 1);
        }
        GetComponent<Text>().text = tempText;
    }
}
