using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Text格式化
/// </summary>
public class TextFormat : MonoBehaviour
{
    /// <summary>
    /// The Text on this object is shown exactly while Placeholder is enabled, checked every frame.
    /// </summary>
    public Text Placeholder;//要格式化的Text
    private Text FormatText;

	// Use this for initialization
    /// <summary>
    /// 格式化Text
    /// </summary>
	void Start ()
	{
	    FormatText = GetComponent<Text>();
        FormatText.enabled = Placeholder.enabled;//隐藏的时候也格式化
	}
	
	// Update is called once per frame
	void Update ()
	{
	    var state = Placeholder.enabled;//正在输入的状态
        FormatText.enabled = state;
        if (state)
        {
            FormatText.enabled = Placeholder.enabled;//不是输入的状态的时候格式化
        }
	}
}
