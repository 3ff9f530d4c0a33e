/*
 * Shows enrollment figures for one student type. A title is chosen by type, then there is one row
 * per college from the college manager's enroll list, with needed count, applicants and minimum
 * and maximum score. A row's button opens a breakdown of that college's students by level for the
 * same type. InitUI stores the type so xqClick reads the matching enrollment data.
 */
using SchoolMaster.Conf;
using SchoolMaster.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DetailsPanel : FormControl
{
    public Transform itemParent;
    public GameObject xqPanel;
    public Transform xqParent;
    private StudentType dicType;
    private List<CollegeData> dicCollegeData;

    public void InitUI(StudentType studentType)
    {
        dicType = studentType;
        // Only these three types set a title; any other type keeps the previous text.
        if (dicType == StudentType.本科)
        {
            transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("enrollDesc1"));
        }
        else if (dicType == StudentType.研究生)
        {
            transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("enrollDesc2"));
        }
        else if (dicType == StudentType.博士)
        {
            transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("enrollDesc3"));
        }
        dicCollegeData = StageManager.Instance.School.CollegeMgr.EnrollList((int)dicType);
        // All rows are hidden first so a shorter list leaves no stale rows; each college then
        // reuses the child at its index or clones child 0.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < dicCollegeData.Count; i++)
        {
            Transform it = null;
            if (i < itemParent.childCount)
            {
                it = itemParent.GetChild(i);
            }
            else
            {
                it = Instantiate(itemParent.GetChild(0).gameObject).transform;
                it.SetParent(itemParent);
                it.localScale = new Vector3(1f, 1f, 1f);
            }
            it.gameObject.SetActive(true);
            var data = dicCollegeData[i];
            var itData = ConfManager.Instance.CollegeItems[data.Attr.Ident];
            it.Find("nameT").GetComponent<Text>().text = itData.name;
            it.Find("needT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("enrollDesc")) + data.EnrollMgr.GetReal((int)studentType);
            it.Find("signUpT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("entriesDesc")) + data.EnrollMgr.GetSign((int)studentType);
            // Minimum and maximum scores come from that college's enrollment data for the chosen
            // type.
            it.Find("minT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("minFraction")) + data.EnrollMgr.GetData((int)studentType).MinScore;
            it.Find("maxT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("maxFraction")) + data.EnrollMgr.GetData((int)studentType).MaxScore;
            it.Find("xqBtn").GetComponent<itemBtn>().InitBtn(xqClick, data);
        }
    }
    public void xqClick(itemBtn btnData)
    {
        xqPanel.gameObject.SetActive(true);
        // Students maps a student level to a count for the type last passed to InitUI.
        var nClass = ((CollegeData)btnData.nData).EnrollMgr.GetData((int)dicType).Students;
        int i = 0;
        // Rows are filled in StudentLevels iteration order, one xqParent child per entry, so
        // xqParent needs at least as many children as there are levels. A level missing from the
        // map shows its name followed by :0.
        foreach (var item in ConfManager.Instance.StudentLevels)
        {
            var it = xqParent.GetChild(i).Find("valueT");
            if (nClass.ContainsKey(item.Value.level))
            {
                it.GetComponent<Text>().text = item.Value.name + ":" + nClass[item.Value.level];
            }
            else
            {
                it.GetComponent<Text>().text = item.Value.name + ":0";
            }
            i++;
        }
    }
    public void CloseXQ()
    {
        xqPanel.gameObject.SetActive(false);
    }
}
