/*
 * Lists each college whose building is in the Normal state as a row under itemParent, showing its
 * configured name and its counts for three student kinds. Rows are reused in order, and the first
 * child is cloned when the list runs out.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 报告界面
/// </summary>
public class ReportPanel : FormControl
{
    public Transform itemParent;
    public void InitUI() {
        Dictionary<int, CollegeData> cDatas = StageManager.Instance.School.CollegeMgr.Datas;
        int nIndex = 0;
        // All rows are hidden first, so rows left from a longer earlier list stay hidden.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int, CollegeData> item in cDatas)
        {
            CollegeData cData = item.Value;
            // Colleges in any other state use no row slot, so the shown rows stay contiguous from
            // the first child.
            if (cData.Build.State == BuildState.Normal)
            {
                Transform t = null;
                if (nIndex < itemParent.childCount)
                {
                    t = itemParent.GetChild(nIndex);
                }
                else
                {
                    // Copies child 0, so at least one row must exist; scale is reset because
                    // SetParent keeps world scale.
                    t = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                    t.SetParent(itemParent);
                    t.localScale = new Vector3(1f, 1f, 1f);
                }
                t.gameObject.SetActive(true);
                CollegeItem cItem = ConfManager.Instance.CollegeItems[cData.Attr.Ident];
                t.Find("nameT").GetComponent<Text>().text = cItem.name;
                // Each count text is the student kind's configured name, a colon and the count,
                // for example a name followed by ":12".
                t.Find("bkT").GetComponent<Text>().text = ConfManager.Instance.StudentKinds[(int)StudentType.本科].name + ":" + cData.StudentMgr.GetCount((int)StudentType.本科, 1).ToString();
                t.Find("yjsT").GetComponent<Text>().text = ConfManager.Instance.StudentKinds[(int)StudentType.研究生].name + ":" + cData.StudentMgr.GetCount((int)StudentType.研究生, 1).ToString();
                t.Find("bsT").GetComponent<Text>().text = ConfManager.Instance.StudentKinds[(int)StudentType.博士].name + ":" + cData.StudentMgr.GetCount((int)StudentType.博士, 1).ToString();
                nIndex++;
            }
        }

    }
}
