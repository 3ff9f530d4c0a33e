/*
 * Shows one college's past graduation records for one student type, with one row per year counting
 * down from the school's current Syear. InitData stores the college id and opens the 本科 view.
 * bkBtn, yjsBtn and bsBtn rebuild the list through InitUI for their own type, so dicSchoolID must
 * be set before any of them runs. Row filling, the pooled rows under itemParent and xqItemParent,
 * and the SJBtn and XQBtn handlers work as in GraduationPanel but read a single college by id. The
 * panel closes by deactivating its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;

/// <summary>
/// 历届界面
/// </summary>
public class HistoryPanel : MonoBehaviour {
    public Transform itemParent;
    public GameObject xqPanel;
    public Transform xqItemParent;
    /// <summary>
    /// Type currently shown; InitUI stores it and then uses it for the Datas and GetData lookups.
    /// </summary>
    private StudentType dicType;
    /// <summary>
    /// Id of the college shown; it is kept so the type buttons can rebuild the same college.
    /// </summary>
    private int dicSchoolID;
    public void InitUI(StudentType studentType,int nSchoolID) {
        dicType = studentType;
        dicSchoolID = nSchoolID;
        ConfManager manager = ConfManager.Instance;
        CollegeData college = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        // The title is written before any data check, so it changes even when the tip below
        // appears and no rows are built.
        if (studentType == StudentType.本科)
        {
            transform.Find("title").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc1"));
        }
        else if (studentType == StudentType.研究生)
        {
             transform.Find("title").GetComponent<UnityEngine.UI.Text>().text =LanguageTool.Get(manager.GetShowDesc("graduationDesc2"));
        }
        else if (studentType == StudentType.博士)
        {
            transform.Find("title").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc3"));
        }
        //隐藏列表项
        for (int i = 0; i < itemParent.childCount; i++)
        {
            // Hiding everything first means the early return below leaves an empty list instead of
            // the previous type's rows.
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        //物体初始化
        if (!college.StudentMgr.Datas.ContainsKey((int)dicType))
        {
            //提示"此学校无此层次学生"
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(manager.GetShowDesc("TipsDesc6")));
            return;
        }
        int index = 0;
        // HistoryWatchLimit caps the years examined, not the rows shown. Years run from Syear down
        // to 1, and a skipped year still uses up one unit of limit, so Syear 10 with limit 5 looks
        // only at years 10 to 6 and may show fewer than 5 rows.
        int limit = manager.GetConstInt("HistoryWatchLimit");
        //显示当前学校学生信息
        for (int i = StageManager.Instance.School.Syear; i > 0&&limit > 0; i--,limit--)
        {
            StudentData student = college.StudentMgr.GetData((int)dicType,i);

            // A year with no record, or with a Depart of zero or less, gets no row; index does not
            // advance, so the shown rows stay contiguous.
            if (student == null || student.Depart <= 0)//这个学校没有这个类型的学生
                continue;
            Transform meun = null;
            if (index < itemParent.childCount)
                meun = itemParent.GetChild(index);
            else
            {
                // The template is cloned when rows run out, and the scale is reset because
                // SetParent keeps world scale by default.
                meun = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                meun.SetParent(itemParent);
                meun.localScale = new Vector3(1, 1, 1);
            }
            meun.gameObject.SetActive(true);
            // The row name is the year number itself, e.g. 7.
            meun.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = i.ToString();
            meun.Find("allNumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc4")) + student.AllCount;
            meun.Find("minT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("MinWageDesc")) + student.MinWage;
            meun.Find("maxT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("MaxWageDesc")) + student.MaxWage;
            // The stored rate is shown rounded to two decimals with a percent sign, e.g. 87.5
            // gives 87.50%.
            meun.Find("jyT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc7")) + System.Convert.ToDouble(student.NfreeRate).ToString("0.00") + "%";
            meun.Find("salaryT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc8")) + student.AvgWage;
            // Turned back on because an earlier 博士 build may have hidden it on this pooled row.
            meun.Find("xqBtn").gameObject.SetActive(true);

            if (studentType == StudentType.本科)
            {
                meun.Find("yjsNumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc5")) + student.UpCount;
                meun.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQBtn, student);
                meun.Find("sxlT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("EnrollmentRateDesc")) + System.Convert.ToDouble(student.UpRate).ToString("0.00") + "%";
            }
            else if (studentType == StudentType.研究生)
            {
                meun.Find("yjsNumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("graduationDesc6")) + student.UpCount;
                meun.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQBtn, student);
                meun.Find("sxlT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(manager.GetShowDesc("EnrollmentRateDesc")) + System.Convert.ToDouble(student.UpRate).ToString("0.00") + "%";
            }
            else if (studentType == StudentType.博士)
            {
                meun.Find("yjsNumberT").GetComponent<UnityEngine.UI.Text>().text = "";
                // 博士 rows get no xqBtn, and the two extra texts are blanked so an earlier build's
                // values are cleared.
                meun.Find("xqBtn").gameObject.SetActive(false);
                meun.Find("sxlT").GetComponent<UnityEngine.UI.Text>().text = "";
            }
            meun.Find("sjBtn").GetComponent<itemBtn>().InitBtn(SJBtn, student);
            index++;
        }
        // Data existed for the type, but no examined year produced a row, so the same tip as the
        // early return is shown.
        if (index < 1)
        {
            //提示"此学校无此层次学生"
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(manager.GetShowDesc("TipsDesc6")));
        }
    }
    
    //走势
    public void SJBtn(itemBtn btn)
    {
        // nData was set to a StudentData by InitBtn in InitUI.
        StudentData nData = (StudentData)btn.nData;
        UIManage.nInstace.ShowStudentDataPanel(true,nData);
    }
    //详情
    public void XQBtn(itemBtn btn)
    {
        StudentData nData = (StudentData)btn.nData;
        xqPanel.SetActive(true);
        //一共毕业学员数据
        //隐藏列表项
        for (int i = 0; i < xqItemParent.childCount; i++)
        {
            xqItemParent.GetChild(i).gameObject.SetActive(false);
        }
        // Only levels present both in UpInfos and in SchoolLevels are listed, in the order
        // SchoolLevels enumerates them.
        Dictionary<int, int> upNInfo = nData.UpInfos;
        int i2 = 0;
        foreach (SchoolLevel level in  ConfManager.Instance.SchoolLevels.Values)
        {
            if (upNInfo.ContainsKey(level.level))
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
                // This relies on SchoolLevels being keyed by each entry's level value.
                meun.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = ConfManager.Instance.SchoolLevels[level.level].name;
                meun.Find("coinT").GetComponent<UnityEngine.UI.Text>().text = upNInfo[level.level].ToString();
                i2++;
            }
        }
    }
    
    //关闭详情
    public void CloseXQPanel()
    {
        // Only the sub-panel is hidden; its rows are rebuilt on the next XQBtn call.
        xqPanel.SetActive(false);
    }

    public void CloseSelf()
    {
        // The whole panel is closed by deactivating its GameObject.
        gameObject.SetActive(false);
    }

    public void bkBtn()
    {
        InitUI(StudentType.本科, dicSchoolID);
        // After the rebuild, only the current type's button is made non-interactable, so it reads
        // as selected and cannot be pressed again; the other two are enabled again.
        transform.Find("bkBtn").GetComponent<UnityEngine.UI.Button>().interactable = false;
        transform.Find("yjsBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        transform.Find("bsBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
    }
    public void yjsBtn()
    {
        InitUI(StudentType.研究生, dicSchoolID);
        transform.Find("bkBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        transform.Find("yjsBtn").GetComponent<UnityEngine.UI.Button>().interactable = false;
        transform.Find("bsBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
    }
    public void bsBtn()
    {
        InitUI(StudentType.博士, dicSchoolID);
        transform.Find("bkBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        transform.Find("yjsBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        transform.Find("bsBtn").GetComponent<UnityEngine.UI.Button>().interactable = false;
    }
    public void InitData(int nSchoolID)
    {
        dicSchoolID = nSchoolID;
        // Starts on the 本科 view, which also sets all three buttons' interactable states.
        bkBtn();
    }
}
