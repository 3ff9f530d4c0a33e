using UnityEngine;

/// <summary>
/// 权限申请和复制到剪贴板
/// </summary>
public static class CopyControy
{
    /// <summary>
    /// 申请权限 (桌面平台不需要申请)
    /// </summary>
    public static void GetPower()
    {
    }

    /// <summary>
    /// 复制文本到剪贴板
    /// </summary>
    public static void OnClickCopyText(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }
}
