/*
 * Abstract base for one ad network's wrapper, used as a Unity component. Init stores the
 * controller, the network name and the settings table. Each subclass stores a per-show callback
 * before showing an ad, then reports the result through DoCallback.
 */
using System.Collections;
using UnityEngine;

public abstract class CallAdvert : MonoBehaviour
{
    protected string _name;
    protected Hashtable _args;
    protected AdCallback _call;
    protected IAdsControl _ctrl;

    public virtual void Init(IAdsControl ctrl, string name, Hashtable args)
    {
        _ctrl = ctrl;
        _name = name;
        _args = args;
        _call = null;
    }

    public virtual void SetCallback(AdCallback call)
    {
        _call = call;
    }

    /// <summary>
    /// Calls the pending callback with this network's name and the result, then clears it. Only the
    /// first report after a show reaches the caller, and later calls do nothing until a new
    /// callback is set.
    /// </summary>
    protected virtual void DoCallback(AdvertType type)
    {
        if (_call != null)
        {
            _call(_name, type);
        }
        _call = null;
    }

    public abstract void HideBanner(string name = "Banner");
    public abstract void HideNative(string name = "Native");
    public abstract bool ShowBanner(int width, int height, int pos, string name = "Banner");
    public abstract bool ShowNative(int width, int height, int pos, string name = "Native");
    public abstract bool CanInsert();
    public abstract bool CanReward();
    public abstract void LoadInsert();
    public abstract void LoadReward();
    public abstract bool ShowInsert(AdCallback call);
    public abstract bool ShowReward(AdCallback call);
}
