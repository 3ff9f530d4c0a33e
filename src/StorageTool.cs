/*
 * Returns the persistent data folder with a trailing slash, creating it first if absent.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 存储路径工具
/// </summary>
public static class StorageTool
{
    public static string DefaultPath()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        return Application.persistentDataPath + "/";
    }
}
