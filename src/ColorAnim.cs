/*
 * Tints a target graphic with normal, highlighted or disabled colors as the pointer enters and
 * leaves, and mirrors the interactable state of any Selectable on the same object. Each frame the
 * two differ, Update copies that Selectable's flag into Interactable, whose setter repaints at
 * once; hover colors apply only while interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorAnim : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Kept out of serialization, so it starts false and Start paints DisabledColor unless
    /// something sets it earlier.
    /// </summary>
    [System.NonSerialized]
    public bool interactable;
    public bool Interactable
    {
        get { return interactable; }
        set
        {
            interactable = value;
            if (this.TargetGraphic != null)
            {
             
                if (value == false)
                {
                    this.TargetGraphic.color = DisabledColor;
                }
                else
                {
                    this.TargetGraphic.color = NormalColor;
                }


            }

        }
    }

    public Graphic TargetGraphic;

    public Color NormalColor=Color.white;

    public Color HighlightedColor=Color.white;

    public Color DisabledColor=Color.white;
    void Start()
    {

        if (interactable == false)
        {
            this.TargetGraphic.color = DisabledColor;
        }
        else
        {
            this.TargetGraphic.color = NormalColor;
        }

    }

    public void OnPointerEnter(PointerEventData EventData)
    {
        if (interactable == true)
        {
            this.TargetGraphic.color = HighlightedColor;
        }

    }
    public void OnPointerExit(PointerEventData EventData)
    {
        if (interactable == true)
        {
            this.TargetGraphic.color = NormalColor;
        }
    }
    void Update()
    {
        if (this.GetComponent<Selectable>() != null)
        {
            if (this.GetComponent<Selectable>().interactable != this.Interactable)
            {
                this.Interactable = this.GetComponent<Selectable>().interactable;
            }
        }
    
    }
}
