/*
 * Builds the graduation list for one student type. InitUI walks every college in the school's
 * CollegeMgr and fills one pooled row for each college that has a StudentData for that type. It
 * wires each row's sjBtn and, except for 博士, its xqBtn to the handlers below, passing that
 * StudentData. SJBtn hands the row's data to UIManage to open the student data panel, and XQBtn
 * opens xqPanel and fills a second pooled list from the data's UpInfos. Both lists reuse existing
 * children and clone the first child when they need more rows, so each parent must keep at least
 * one child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;

/// <summary>
/// 毕业界面
/// </summary>
public class GraduationPanel : FormControl
{
    /// <summary>
    /// Parent of the per-college rows; its first child is the template that is cloned when there
    /// are more colleges than rows.
    /// </summary>
    public Transform itemParent;
    public GameObject xqPanel;
    /// <summary>
    /// Parent of the rows inside xqPanel; child 0 is the clone template, as for itemParent.
    /// </summary>
    public Transform xqItemParent;

    private StudentType dicType;
    private List<CollegeData> dicCollegeData;
    //右侧列表-初始化
    public void InitUI(StudentType studentType)
    {
        dicType = studentType;
        Dictionary<int, CollegeData> data = StageManager.Instance.School.CollegeMgr.Datas;
        int index = 0;
        //隐藏列表项
        for (int i = 0; i < itemParent.childCount; i++)
        {
            // Rows left over from an earlier call with more colleges would stay visible otherwise;
            // only the rows filled below are turned back on.
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int,CollegeData> pair in data)
        {
            CollegeData college = pair.Value;
            // The enum's integer value is the key passed to GetDepart. A null result gives the
            // college no row, and index does not advance, so the shown rows stay packed with no
            // gaps.
            StudentData student = college.StudentMgr.GetDepart((int)studentType);
            if (student == null)//这个学校没有这个类型的学生
                continue;
            Transform meun = null;
            if (index < itemParent.childCount)
                meun = itemParent.GetChild(index);
            else
            {
                // Runs out of existing rows, so the template is cloned. SetParent keeps the world
                // transform by default, which can change the clone's local scale, so the scale is
                // reset to 1 right after.
                meun = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                meun.SetParent(itemParent);
                meun.localScale = new Vector3(1, 1, 1);
            }
            meun.gameObject.SetActive(true);
            SchoolMaster.Conf.CollegeItem textData = ConfManager.Instance.CollegeItems[college.Attr.Ident];
            meun.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = textData.name;
            meun.Find("allNumberT").GetComponent<UnityEngine.UI.Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc4"))+student.AllCount;
            meun.Find("minT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MinWageDesc"))+ student.MinWage;
            meun.Find("maxT").GetComponent<UnityEngine.UI.Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaxWageDesc")) + student.MaxWage;
            // The rate is printed as stored, rounded to two decimals with a percent sign appended,
            // e.g. NfreeRate 87.5 gives 87.50%; it is not multiplied by 100 here.
            meun.Find("jyT").GetComponent<UnityEngine.UI.Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc7")) + System.Convert.ToDouble(student.NfreeRate).ToString("0.00") + "%";
            meun.Find("salaryT").GetComponent<UnityEngine.UI.Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc8")) + student.AvgWage;
            // Turned back on for every row because a pooled row may have been hidden by an earlier
            // 博士 build.
            meun.Find("xqBtn").gameObject.SetActive(true);

            if (studentType == StudentType.本科)
            {
                // The panel title is set inside the loop, so it only changes when at least one
                // college produces a row.
                transform.Find("title").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc1"));
                meun.Find("yjsNumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc5"))+ student.UpCount;
                // The row's StudentData is bound to the button, and XQBtn reads it back from
                // btn.nData.
                meun.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQBtn, student);
                meun.Find("sxlT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("EnrollmentRateDesc"))+System.Convert.ToDouble(student.UpRate).ToString("0.00") + "%";
            }
            else if (studentType == StudentType.研究生)
            {
                transform.Find("title").GetComponent<UnityEngine.UI.Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc2"));
                meun.Find("yjsNumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc6"))+ student.UpCount;
                meun.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQBtn, student);
                meun.Find("sxlT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("EnrollmentRateDesc")) + System.Convert.ToDouble(student.UpRate).ToString("0.00") + "%";
            }
            else if (studentType == StudentType.博士)
            {
                transform.Find("title").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc3"));
                meun.Find("yjsNumberT").GetComponent<UnityEngine.UI.Text>().text = "";
                // 博士 rows have no xqBtn, and yjsNumberT and sxlT are blanked so text from an
                // earlier build of another type does not remain.
                meun.Find("xqBtn").gameObject.SetActive(false);
                meun.Find("sxlT").GetComponent<UnityEngine.UI.Text>().text = "";
            }
            // Every shown row gets the SJBtn handler, whatever the type.
            meun.Find("sjBtn").GetComponent<itemBtn>().InitBtn(SJBtn, student);
            index++;
        }
    }
    
    //走势
    public void SJBtn(itemBtn btn)
    {
        // The cast relies on nData having been set to a StudentData by InitBtn in InitUI.
        StudentData nData = (StudentData)btn.nData;
        UIManage.nInstace.ShowStudentDataPanel(true,nData);
    }
    //详情
    public void XQBtn(itemBtn btn)
    {
        StudentData nData = (StudentData)btn.nData;
        xqPanel.SetActive(true);
        //隐藏列表项
        for (int i = 0; i < xqItemParent.childCount; i++)
        {
            xqItemParent.GetChild(i).gameObject.SetActive(false);
        }
        // UpInfos maps a school level key to a count. Only levels found both there and in the
        // configured SchoolLevels are listed, in the enumeration order of SchoolLevels.
        Dictionary<int, int> upInfo = nData.UpInfos;
        int i2 = 0;
        foreach (SchoolLevel level in  ConfManager.Instance.SchoolLevels.Values)
        {
            if (upInfo.ContainsKey(level.level))
            {
                Transform meun = null;
                if (i2 < xqItemParent.childCount)
                    meun = xqItemParent.GetChild(i2);
                else
                {
                    meun = GameObject.Instantiate(xqItemParent.GetChild(0).gameObject).transform;
                    meun.SetParent(xqItemParent);
                    meun.localScale = new Vector3(1, 1, 1);
                }
                meun.gameObject.SetActive(true);
                // The name is looked up again by level.level, which works only if SchoolLevels is
                // keyed by each entry's own level value.
                meun.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = ConfManager.Instance.SchoolLevels[level.level].name;
                meun.Find("coinT").GetComponent<UnityEngine.UI.Text>().text = upInfo[level.level].ToString();
                i2++;
            }
        }
    }
    
    //关闭详情
    public void CloseXQPanel()
    {
        // Only hides the sub-panel; its rows stay as built until the next XQBtn call hides and
        // refills them.
        xqPanel.SetActive(false);
    }
    
}
