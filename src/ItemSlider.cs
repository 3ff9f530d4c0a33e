/*
 * Holds one callback and a payload. DragClick passes the component itself to the callback so its
 * owner can read nData. InitSlider replaces the handler rather than adding one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 滑动组件
/// </summary>
public class ItemSlider : MonoBehaviour
{
    public delegate void DragEvents(ItemSlider nItemSlider);
    public event DragEvents dragEvents;
    public object nData="";
    public void InitSlider(DragEvents nDragEvents, object idData)
    {
        this.dragEvents = nDragEvents;
        this.nData = idData;
    }
    public void DragClick()
    {
        if(dragEvents!=null)
        {
            dragEvents(this);
        }
    }

}
