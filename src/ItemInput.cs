/*
 * Holds one callback and a payload. InputEnd passes the component itself to the callback so its
 * owner can read nData. InitInput replaces the handler rather than adding one.
 */
using UnityEngine;

/// <summary>
/// input组件
/// </summary>
public class ItemInput : MonoBehaviour
{
    public delegate void DragEvents(ItemInput nItemInput);
    public event DragEvents dragEvents;
    public object nData = "";
    public void InitInput(DragEvents nDragEvents,object idData)
    {
        
        this.dragEvents = nDragEvents;
        this.nData = idData;
    }

    public void InputEnd()
    {
        if (dragEvents != null)
        {
            dragEvents(this);
        }
    }

}
