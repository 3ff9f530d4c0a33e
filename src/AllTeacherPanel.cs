/*
 * Shows the overall teacher count and total wages, then one row per configured teacher level with
 * that level's count and wages, all read from CollegeMgr. Rows are reused by position, and extra
 * rows are cloned from the first child, so itemParent needs at least one child. Existing rows are
 * not hidden before filling.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine.UI;
using DG.Tweening;
using static ConfigType;

public class AllTeacherPanel : FormControl
{
    public Transform itemParent;
    //初始化
    public void InitUI()
    {

        // Calling without a level gives the figures for all teachers, and these go in the header
        // texts.
        int allnumber = StageManager.Instance.School.CollegeMgr.GetTchCount();
        int allwages = StageManager.Instance.School.CollegeMgr.GetTchWage();
        transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + DescribeTool.ValueAddUnit(allnumber);
        transform.Find("wagesText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalWageDesc")) + DescribeTool.ValueAddUnit(allwages);

        Dictionary<int, TeacherLevel> levelGroup = ConfManager.Instance.TeacherLevels;

        int i = 0;
        foreach (KeyValuePair<int, TeacherLevel> pair in levelGroup) 
        {
            TeacherLevel item = pair.Value;
            Transform tran = null;
            // When the config has more levels than rows, new rows are cloned from child 0, and
            // their local scale is reset after reparenting.
            if (i < itemParent.childCount)
            {
                tran = itemParent.GetChild(i);
            }
            else
            {
                tran = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                tran.SetParent(itemParent);
                tran.localScale = new Vector3(1, 1, 1);
            }
            tran.gameObject.SetActive(true);

            // Passing item.level restricts the count and the wages to that level.
            int number = StageManager.Instance.School.CollegeMgr.GetTchCount(item.level);
            int wages = StageManager.Instance.School.CollegeMgr.GetTchWage(item.level);

            tran.Find("nameT").GetComponent<Text>().text = item.name;
            tran.Find("numberT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PeopleDesc")) + DescribeTool.ValueAddUnit(number);
            tran.Find("wagesT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("WagesDesc")) + ":" + DescribeTool.ValueAddUnit(wages);
            i++;
        }
    }
    private void Update()
    {

    }
}
