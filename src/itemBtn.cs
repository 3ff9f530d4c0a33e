/*
 * Holds one callback and a payload. btnClick passes the component itself to the callback;
 * VenuePanel stores an int key in nData and casts it back in its handlers. InitBtn replaces the
 * handler rather than adding one.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Item按钮
/// </summary>
public class itemBtn : MonoBehaviour
{
    public delegate void ClickEvents(itemBtn nItemBtn);
    public event ClickEvents clickEvents;

    public object nData="";

    public void InitBtn(ClickEvents nClickEvents,object idData)
    {
        this.clickEvents = nClickEvents;
        this.nData = idData;
    }

    public void btnClick()
    {
        if(clickEvents!=null)
        {
            clickEvents(this);
        }
    }

}
