/*
 * Sends HTTP GET requests as coroutines on a caller-supplied MonoBehaviour and reports through one
 * callback: a success flag plus either the body or the error text; it also percent-escapes strings
 * for URLs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络工具
/// </summary>
public static class NetworkTool
{
    /// <summary>
    /// 异步 GET 请求, 结束后回调 (是否成功, 返回内容)
    /// </summary>
    public static void AsyncGet(MonoBehaviour mb, string url, Action<bool, string> callback)
    {
        mb.StartCoroutine(DoGet(url, callback));
    }

    private static IEnumerator DoGet(string url, Action<bool, string> callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.timeout = 30;
        yield return request.SendWebRequest();
        // Success needs both a completed request and status 200, so a 204, for example, is
        // reported as failure.
        bool flag = request.result == UnityWebRequest.Result.Success && 200 == request.responseCode;
        if (!flag)
            Debug.Log("AsyncGet " + url + " " + request.responseCode + " " + request.error);
        if (null != callback)
            callback(flag, flag ? request.downloadHandler.text : request.error);
    }

    /// <summary>
    /// URL 编码
    /// </summary>
    public static string UrlEncode(string str)
    {
        // A null string is escaped as the empty string.
        return Uri.EscapeDataString(str ?? string.Empty);
    }
}
