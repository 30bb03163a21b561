/*
 * Shows a value as a fill bar and a percentage label. Setting SliderValue fills Area by
 * value/MaxValue, so 30 of 120 gives 0.25 and "25%".
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSlider : MonoBehaviour
{
    public Text SliderText;
    public float MaxValue;
    private float _slidervalue;
    public Image Area;
    public float SliderValue
    {
        get { return _slidervalue; }
        set
        {
            // If MaxValue is not positive, the set is ignored and the old value is kept.
            if(MaxValue>0)
            {
                _slidervalue = value;
                Area.GetComponent<Image>().fillAmount = _slidervalue / MaxValue;
                SliderText.text = (_slidervalue / MaxValue * 100).ToString("0") + "%";
            }
        }
    }
}
