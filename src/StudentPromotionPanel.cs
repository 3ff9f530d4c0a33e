/*
 * Shows per-college counts from a nested dictionary. The outer key is a college id looked up in
 * CollegeItems for the row name. Inner keys 1, 2 and 3 give the three counts on each row, and a
 * missing key shows 0. The title depends on ShowType. Rows are reused, and the first child is
 * cloned when more rows are needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Conf;
using SchoolMaster.Data;
public class StudentPromotionPanel : FormControl
{
    public Transform itemParent;
    /// <summary>
    /// The enum only selects the title text.
    /// </summary>
    public enum ShowType
    {
        学生晋级=1,
        学生降级 =2,
    }
    //刷新UI
    //学生晋级/教师晋级面板
    public void InitUI(Dictionary<int, Dictionary<int, int>> dict = null, ShowType nType=ShowType.学生晋级)
    {
        // Any type other than 学生晋级 uses the PromotionDesc2 title.
        if (nType== ShowType.学生晋级)
        {
            transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PromotionDesc1"));
        }
        else
        {
            transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PromotionDesc2"));
        }

        int index = 0;
        // Every row is hidden first, so rows not refilled by this call stay hidden.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        // Without a dictionary (the declared default), as with an empty one, no row is shown.
        foreach (KeyValuePair<int, Dictionary<int, int>> item in dict ?? new Dictionary<int, Dictionary<int, int>>())
        {
            Transform obj = null;
            if (index < itemParent.childCount)
            {
                obj = itemParent.GetChild(index);
            }
            else
            {
                // The clone is reparented, then its local scale is reset to 1.
                obj = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                obj.SetParent(itemParent);
                obj.localScale = new Vector3(1, 1, 1);
            }
            obj.gameObject.SetActive(true);
            // The outer key must exist in CollegeItems, or the indexer throws.
            obj.Find("nameT").GetComponent<Text>().text = ConfManager.Instance.CollegeItems[item.Key].name;
            // Example: inner {1:5, 3:2} shows 5, 0 and 2 in bkT, yjsT and bsT.
            if (item.Value.ContainsKey(1))
            {
                obj.Find("bkT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc10")) + item.Value[1];
            }
            else
            {
                obj.Find("bkT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc10")) + 0;
            }

            if (item.Value.ContainsKey(2))
            {
                obj.Find("yjsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc11")) + item.Value[2];
            }
            else
            {
                obj.Find("yjsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc11")) + 0;

            }
            if (item.Value.ContainsKey(3))
            {
                obj.Find("bsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc12")) + item.Value[3];
            }
            else
            {
                obj.Find("bsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc12")) + 0;

            }

            index++;
        }
    }
}
