/*
 * Lists the configured prompt entries whose required level the school has reached. Each entry's
 * key and desc go into a pooled row under itemParent, and child 0 is cloned when the rows run out.
 * Opening and closing are reported through CallUmeng under the name HelpPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;

/// <summary>
/// 帮助面板
/// </summary>
public class HelpPanel : FormControl
{
    public Transform itemParent;
    //右侧列表-提示列表
    public void InitUI()
    {       
        Dictionary<string, PromptItem> items=ConfManager.Instance.PromptItems;
        int level = StageManager.Instance.School.Attr.Level.Value;
        int i = 0;
        foreach (KeyValuePair<string, PromptItem> pair in items)
        {
            PromptItem data = pair.Value;
            // An entry is shown when the school level is at least its level, e.g. a school at
            // level 3 shows entries of levels 1 to 3.
            if (level >= data.level)
            {
                Transform meun = null;
                if (i < itemParent.childCount)
                    meun = itemParent.GetChild(i);
                else
                {
                    meun = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                    meun.SetParent(itemParent);
                    meun.localScale = new Vector3(1, 1, 1);
                }
                meun.gameObject.SetActive(true);
                meun.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = data.key;
                meun.Find("descT").GetComponent<UnityEngine.UI.Text>().text = data.desc;
                i++;
            }
        }
        
        CallUmeng.Instance.StarPanel("HelpPanel");
    }

    //帮助界面关闭
    public void ClosePanel()
    {
        // EndPanel runs before Close and pairs with the StarPanel call made at the end of InitUI.
        CallUmeng.Instance.EndPanel("HelpPanel");
        Close();
    }
}
