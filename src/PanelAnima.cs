/*
 * Shows three kinds of timed text: a short tip and an event notice, each hidden again after
 * ShowTime seconds, and a full-screen text typed out one character at a time, which calls back and
 * then hides. The static nInstace gives other code a handle and is set in Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 提示动画: 飘字提示, 全屏打字文字, 事件通知
/// </summary>
public class PanelAnima : MonoBehaviour
{
    public static PanelAnima nInstace;

    /// <summary>
    /// 飘字提示
    /// </summary>
    public Text Text1;
    /// <summary>
    /// 全屏打字文字
    /// </summary>
    public Text TypingText;
    /// <summary>
    /// 事件通知
    /// </summary>
    public Text VentText;

    /// <summary>
    /// 提示显示时间(秒)
    /// </summary>
    public float ShowTime = 2f;
    /// <summary>
    /// 每个字的打字时间(秒)
    /// </summary>
    public float TypingTime = 0.05f;

    void Awake()
    {
        nInstace = this;
    }

    /// <summary>
    /// 飘字提示, 显示一会儿后隐藏
    /// </summary>
    public void ShowText1(string text)
    {
        Text1.text = text;
        Text1.gameObject.SetActive(true);
        // Cancelling first restarts the timer, so a second tip shown 1.5 s after the first still
        // stays a full 2 s.
        CancelInvoke("HideText1");
        Invoke("HideText1", ShowTime);
    }

    void HideText1()
    {
        Text1.gameObject.SetActive(false);
    }

    /// <summary>
    /// 全屏逐字显示文字, 显示完后回调, 然后关闭
    /// </summary>
    public void TypingAnima(string text, UnityAction call)
    {
        TypingText.text = "";
        TypingText.gameObject.SetActive(true);
        StartCoroutine(Typing(text, call));
    }

    IEnumerator Typing(string text, UnityAction call)
    {
        // "abc" shows "a", "ab", "abc" with TypingTime between, about 0.15 s by default; an empty
        // string calls back at once.
        for (int i = 1; i <= text.Length; i++)
        {
            TypingText.text = text.Substring(0, i);
            yield return new WaitForSeconds(TypingTime);
        }

        if (call != null)
        {
            call();
        }
        TypingText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 事件通知, 显示一会儿后隐藏
    /// </summary>
    public void VentShow(string text)
    {
        VentText.text = text;
        VentText.gameObject.SetActive(true);
        CancelInvoke("HideVent");
        Invoke("HideVent", ShowTime);
    }

    void HideVent()
    {
        VentText.gameObject.SetActive(false);
    }
}
