using UnityEngine;

/// <summary>
/// 界面视图基类: 唤醒时初始化, 显示时刷新
/// </summary>
public class ViewControl : MonoBehaviour
{
    void Awake()
    {
        OnInit();
    }

    void OnEnable()
    {
        OnRefresh();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void OnInit()
    {
    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected virtual void OnRefresh()
    {
    }
}
