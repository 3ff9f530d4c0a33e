using UnityEngine;

/// <summary>
/// 设备工具
/// </summary>
public static class DeviceTool
{
    /// <summary>
    /// 设备唯一码
    /// </summary>
    public static string UniqueCode()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}

namespace SchoolMaster.Device
{
}
