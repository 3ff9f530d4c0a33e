/*
 * Holds one callback and a payload. btnClick passes the component itself to the callback so its
 * owner can read nData. InitBtn replaces the handler rather than adding one.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 快速雇佣
/// </summary>
public class ToggleBtn :MonoBehaviour
{
    public delegate void ClickEvents(ToggleBtn nItemBtn);
    public event ClickEvents clickEvents;

    public object nData;

    public void InitBtn(ClickEvents nClickEvents, object toggleData)
    {
        this.clickEvents = nClickEvents;
        this.nData = toggleData;
    }

    public void btnClick()
    {
        if (clickEvents != null)
        {
            clickEvents(this);
        }
    }
}
