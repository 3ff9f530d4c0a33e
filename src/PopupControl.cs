/*
 * Builds an event popup by chaining StartShow, SetTitle, SetContent and AddButton, then FinishShow
 * shows it and registers it with FormManager, and Close hides and unregisters it. Each AddButton
 * fills the next button slot and stores its action at the same index, so OnButtonClick(i) runs the
 * action labeled in slot i.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 事件弹窗: StartShow().SetTitle().SetContent().AddButton()…FinishShow(); 文字按配置键本地化.
/// 打开期间算作一个窗体 (时间暂停); 按钮不关闭弹窗, 由事件结束时关闭.
/// 场景中 Buttons 下依次放四个按钮 (各带 Text), 第 i 个按钮点击调用 OnButtonClick(i).
/// </summary>
public class PopupControl : MonoBehaviour
{
	public Text Title;

	public Text Content;

	public Transform Buttons;

	private List<UnityAction> _actions = new List<UnityAction>();

	//开始组织弹窗, 清掉上次的内容
	public PopupControl StartShow()
	{
		Title.text = "";
		Content.text = "";
		_actions.Clear();
		return this;
	}

	public PopupControl SetTitle(string title)
	{
		Title.text = LanguageTool.Get(title);
		return this;
	}

	public PopupControl SetContent(string content)
	{
		Content.text = LanguageTool.Get(content);
		return this;
	}

	public PopupControl AddButton(string label, UnityAction action)
	{
		// The slot is the action count before the add, e.g. the third AddButton call writes into
		// child 2.
		Buttons.GetChild(_actions.Count).Find("Text").GetComponent<Text>().text = LanguageTool.Get(label);
		_actions.Add(action);
		return this;
	}

	//显示弹窗: 只显示加了的按钮
	public void FinishShow()
	{
		for (int i = 0; i < 4; i++)
		{
			// Slots from the action count upward are hidden, so labels left from an earlier popup
			// stay out of sight.
			Buttons.GetChild(i).gameObject.SetActive(i < _actions.Count);
		}
		gameObject.SetActive(true);
		FormManager.Instance.Open(this);
	}

	//第 index 个按钮的点击
	public void OnButtonClick(int index)
	{
		_actions[index]();
	}

	public void Close()
	{
		gameObject.SetActive(false);
		FormManager.Instance.Close(this);
	}
}
