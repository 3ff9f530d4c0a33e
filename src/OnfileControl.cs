/*
 * Shows each save slot's school name, or a localized empty label, and enables its continue button
 * only for used slots, then sends continue or new-game clicks to GameControl with the slot index.
 * A child's index under itemParent is its slot number, so row order must match slot order; opening
 * always refreshes the rows first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SchoolMaster.Conf;
using SchoolMaster.Data;

/// <summary>
/// 存档界面: itemParent 的每个子节点是一个存档位, 显示已用存档的校名或空;
/// 已用的存档可继续, 任一存档位都可开始新游戏
/// </summary>
public class OnfileControl : FormControl
{
    public Transform itemParent;

    public override void Open(object args = null, UnityAction close = null)
    {
        InitUI();
        base.Open(args, close);
    }

    void InitUI()
    {
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Transform item = itemParent.GetChild(i);
            StorageMgr storage = LoadSlot(i);
            // A slot is used when its storage holds an "attr" table, whose "name" entry is the
            // school name.
            bool used = storage.Contain("attr");
            if (used)
            {
                item.Find("nameT").GetComponent<Text>().text = storage.LoadTable("attr")["name"] as string;
            }
            else
            {
                item.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NullDesc"));
            }
            item.Find("continueBtn").GetComponent<Button>().interactable = used;
        }
    }

    /// <summary>
    /// 读取存档位的存储集合
    /// </summary>
    StorageMgr LoadSlot(int index)
    {
        StorageMgr storage = new StorageMgr();
        storage.Init(index, false);
        return storage;
    }

    /// <summary>
    /// 继续已用的存档
    /// </summary>
    public void ContinueClick(int index)
    {
        // The check is repeated here, so a click on an empty slot does nothing.
        if (!LoadSlot(index).Contain("attr"))
        {
            return;
        }
        // Closing first fires the close callback before the view changes.
        Close();
        GameControl.Instance.ChangeView(GameView.Stage1, index);
    }

    /// <summary>
    /// 在存档位开始新游戏
    /// </summary>
    public void NewClick(int index)
    {
        Close();
        GameControl.Instance.ChangeView(GameView.Stage2, index);
    }
}
