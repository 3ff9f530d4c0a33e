using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 界面面板基类: Open 显示面板并登记为打开(有面板打开时时间暂停), Close 隐藏面板并回调一次, Hide 静默隐藏
/// </summary>
public class FormControl : MonoBehaviour
{
    /// <summary>
    /// 关闭回调, 只调用一次
    /// </summary>
    private UnityAction _close_event;

    /// <summary>
    /// 打开面板
    /// </summary>
    /// <param name="args">打开参数</param>
    /// <param name="close">关闭回调</param>
    public virtual void Open(object args = null, UnityAction close = null)
    {
        _close_event = close;
        gameObject.SetActive(true);
        FormManager.Instance.Open(this);
    }

    /// <summary>
    /// 关闭面板; 未打开的面板也可关闭
    /// </summary>
    public void Close()
    {
        Hide();

        var close = _close_event;
        _close_event = null;
        if (close != null)
        {
            close();
        }
    }

    /// <summary>
    /// 隐藏面板, 不回调
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        FormManager.Instance.Close(this);
    }
}
