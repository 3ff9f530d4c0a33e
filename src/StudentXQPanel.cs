/*
 * Fills a student-detail panel for either the whole school or one college, split into three tabs
 * by student type, whose rows sit under bkParent, yjsParent and bsParent. InitUI stores the
 * college id in dicSchoolID and walks the configured grades of each type. For each grade, SetItem
 * writes level counts, attribute values and formatted rule texts into one row. BKClick, YJSClick
 * and BSClick switch which scroll view is visible and recompute the tab's total line from
 * dicSchoolID, so InitUI must run before a tab click can show a college's figures.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StudentXQPanel : FormControl
{
    /// <summary>
    /// Scroll views for the three tabs, and the parents that hold the row objects InitUI fills by
    /// index; after any tab method runs, exactly one scroll view is active.
    /// </summary>
    public Transform Scroll_bk;
    public Transform bkParent;
    public Transform Scroll_yjs;
    public Transform yjsParent;
    public Transform Scroll_bs;
    public Transform bsParent;

    /// <summary>
    /// In the tab methods, 0 selects the school-wide total and any other value is looked up as a
    /// college id. Only InitUI changes it.
    /// </summary>
    private int dicSchoolID = 0;    //学院 ID

    /// <summary>
    /// Opens on the undergraduate tab before InitUI has run, so dicSchoolID is still 0 and the
    /// total shown is the school-wide count.
    /// </summary>
    void Awake()
    {
        BKClick();
    }

    /// <summary>
    /// Rebuilds every row for nSchoolID and ends on the undergraduate tab, so calling it again also
    /// resets the tab choice.
    /// </summary>
    public void InitUI(int nSchoolID)
    {
        dicSchoolID = nSchoolID;

        // Fetched before the branch because SetItem needs this college's Root and Attr.Level for
        // the rule texts of every row.
        CollegeData dicCollegeData = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        StudentMgr dicStudentMgr = null;
        // For id 0 the title uses the school-wide text and no student manager is taken. Otherwise
        // the title is the configured college name plus a localized suffix, so nSchoolID must be a
        // key of CollegeItems.
        if (nSchoolID == 0)
        {
            transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("schoolDesc1"));
        }
        else
        {
            dicStudentMgr = dicCollegeData.StudentMgr;

            transform.Find("title").GetComponent<Text>().text = ConfManager.Instance.CollegeItems[nSchoolID].name + " " + LanguageTool.Get(ConfManager.Instance.GetShowDesc("StudentDesc"));
        }

        // The level names are read once and shared by every row SetItem fills.
        Dictionary<int, StudentLevel> dicStudentLevel = ConfManager.Instance.StudentLevels;

        int nType = (int)StudentType.本科;

        #region 本科
        // Row n under bkParent shows the n-th grade in the dictionary's enumeration order, so
        // bkParent needs at least as many children as there are configured undergraduate grades;
        // any extra children are left untouched.
        nType = (int)StudentType.本科;
        Dictionary<int, StudentGrade> dicBKStudentGrade = ConfManager.Instance.StudentGrades[nType];
        int nIndex = 0;
        foreach (KeyValuePair<int, StudentGrade> item in dicBKStudentGrade)
        {
            Transform dicTrf = bkParent.GetChild(nIndex);
            dicTrf.Find("nameT").GetComponent<Text>().text = item.Value.name;
            // When GetDataEx returns null for this type and grade, SetItem writes zero values
            // instead of student figures.
            StudentData dicStudentData = dicStudentMgr.GetDataEx(nType, item.Value.grade);
            // The row total comes from GetCount for the same type and grade, separately from the
            // per-level counts that SetItem writes.
            dicTrf.Find("allT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + dicStudentMgr.GetCount(nType, item.Value.grade);

            SetItem(dicTrf, dicStudentData,
                dicStudentLevel, dicCollegeData, nType);

            ++nIndex;
        }
        #endregion

        #region 研究生
        // Graduate grades fill yjsParent the same way; nIndex restarts at 0 because each parent's
        // rows are indexed from its own first child.
        nType = (int)StudentType.研究生;
        Dictionary<int, StudentGrade> dicYJSStudentGrade = ConfManager.Instance.StudentGrades[nType];
        nIndex = 0;
        foreach (KeyValuePair<int, StudentGrade> item in dicYJSStudentGrade)
        {
            StudentData dicStudentData = dicStudentMgr.GetDataEx(nType, item.Value.grade);
            Transform dicTrf = yjsParent.GetChild(nIndex);
            dicTrf.Find("nameT").GetComponent<Text>().text = item.Value.name;
            dicTrf.Find("allT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + dicStudentMgr.GetCount(nType, item.Value.grade);

            SetItem(dicTrf, dicStudentData,
                dicStudentLevel, dicCollegeData, nType);
            ++nIndex;
        }
        #endregion

        #region 博士
        // Doctoral grades fill bsParent in the same way.
        nType = (int)StudentType.博士;
        Dictionary<int, StudentGrade> dicBSStudentGrade = ConfManager.Instance.StudentGrades[nType];
        nIndex = 0;
        foreach (KeyValuePair<int, StudentGrade> item in dicBSStudentGrade)
        {
            Transform dicTrf = bsParent.GetChild(nIndex);
            dicTrf.Find("nameT").GetComponent<Text>().text = item.Value.name;
            dicTrf.Find("allT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + dicStudentMgr.GetCount(nType, item.Value.grade);

            StudentData dicStudentData = dicStudentMgr.GetDataEx(nType, item.Value.grade);
            SetItem(dicTrf, dicStudentData,
                dicStudentLevel, dicCollegeData, nType);
            ++nIndex;
        }
        #endregion

        // Refreshes the total line for the new dicSchoolID and returns the view to the
        // undergraduate tab.
        BKClick();
    }

    /// <summary>
    /// Writes one grade row: six level-count labels, four attribute labels with rule descriptions,
    /// a scholarship description per level, and a fixed tip. nCollegeData must be non-null in both
    /// branches, since the scholarship lookup reads its Attr.Level.
    /// </summary>
    private void SetItem(Transform nTrf, StudentData nStudentData,
        Dictionary<int, StudentLevel> nStudentLevel, CollegeData nCollegeData, int nType)
    {
        #region 设置学生数据
        // With no student data every count and attribute shows 0, and the rule descriptions come
        // from nCollegeData.Root's configs at value 0 rather than from student data.
        if (nStudentData == null)
        {
            nTrf.Find("sT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.SSL].name + ":" + 0;
            nTrf.Find("aT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.SL].name + ":" + 0;
            nTrf.Find("bT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.AL].name + ":" + 0;
            nTrf.Find("cT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.BL].name + ":" + 0;
            nTrf.Find("dT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.CL].name + ":" + 0;
            nTrf.Find("eT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.ISL].name + ":" + 0;
            nTrf.Find("kfT").GetComponent<Text>().text = DescribeTool.GetShowDesc("ViewDesc") + 0;
            nTrf.Find("ylT").GetComponent<Text>().text = DescribeTool.GetShowDesc("PressureDesc") + 0;
            StudentCalc1 dicStudentCalc1 = nCollegeData.Root.PressConf(0);
            // Each ratio is shown as its absolute value divided by 100. For example, a study_ratio
            // of -150 reaches the format string as 1.5.
            nTrf.Find("ylT/desc").GetComponent<Text>().text = string.Format(dicStudentCalc1.desc,
                Mathf.Abs(dicStudentCalc1.study_ratio) / 100f,
                Mathf.Abs(dicStudentCalc1.qualt_ratio) / 100f);
            nTrf.Find("dlT").GetComponent<Text>().text = DescribeTool.GetShowDesc("PowerDesc") + 0;
            StudentCalc2 dicStudentCalc2 = nCollegeData.Root.PowerConf(0);
            nTrf.Find("dlT/desc").GetComponent<Text>().text = string.Format(dicStudentCalc2.desc,
                Mathf.Abs(dicStudentCalc2.study_ratio) / 100f,
                Mathf.Abs(dicStudentCalc2.qualt_ratio) / 100f);
            nTrf.Find("szT").GetComponent<Text>().text = DescribeTool.GetShowDesc("QualityDesc") + 0;
            DepartCalc3 dicDepartCalc3 = nCollegeData.Root.QualtConf(0);
            nTrf.Find("szT/desc").GetComponent<Text>().text = string.Format(dicDepartCalc3.desc,
                Mathf.Abs(dicDepartCalc3.work_weight) / 100f,
                Mathf.Abs(dicDepartCalc3.wage_ratio) / 100f);
            nTrf.Find("xxT").GetComponent<Text>().text = DescribeTool.GetShowDesc("StudyDesc") + 0;
            // StudyConf gets the same first argument 2 here as in the data branch.
            DepartCalc2 dicDepartCalc2 = nCollegeData.Root.StudyConf(2, 0);
            nTrf.Find("xxT/desc").GetComponent<Text>().text = string.Format(dicDepartCalc2.desc,
                Mathf.Abs(dicDepartCalc2.up_weight) / 100f);
        }
        else
        {
            // Each label is the configured level name, a colon, and this grade's count of students
            // at that level.
            nTrf.Find("sT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.SSL].name + ":" + nStudentData.GetCount((int)StudentLevel.Type.SSL);
            nTrf.Find("aT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.SL].name + ":" + nStudentData.GetCount((int)StudentLevel.Type.SL);
            nTrf.Find("bT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.AL].name + ":" + nStudentData.GetCount((int)StudentLevel.Type.AL);
            nTrf.Find("cT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.BL].name + ":" + nStudentData.GetCount((int)StudentLevel.Type.BL);
            nTrf.Find("dT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.CL].name + ":" + nStudentData.GetCount((int)StudentLevel.Type.CL);
            nTrf.Find("eT").GetComponent<Text>().text = nStudentLevel[(int)StudentLevel.Type.ISL].name + ":" + nStudentData.GetCount((int)StudentLevel.Type.ISL);
            // If an attribute holds a fractional value, the (int) cast drops the fraction, so 72.9
            // shows as 72.
            nTrf.Find("kfT").GetComponent<Text>().text = DescribeTool.GetShowDesc("ViewDesc") + (int)nStudentData.Attr.Feel;
            nTrf.Find("ylT").GetComponent<Text>().text = DescribeTool.GetShowDesc("PressureDesc") + (int)nStudentData.Attr.Press;

            // In this branch the rule descriptions come from the student data's own PressConf,
            // PowerConf, QualtConf and StudyConf instead of the college Root.
            StudentCalc1 dicStudentCalc1 = nStudentData.PressConf();
            nTrf.Find("ylT/desc").GetComponent<Text>().text = string.Format(dicStudentCalc1.desc,
                Mathf.Abs(dicStudentCalc1.study_ratio) / 100f,
                Mathf.Abs(dicStudentCalc1.qualt_ratio) / 100f);

            nTrf.Find("dlT").GetComponent<Text>().text = DescribeTool.GetShowDesc("PowerDesc") + (int)nStudentData.Attr.Power;
            StudentCalc2 dicStudentCalc2 = nStudentData.PowerConf();
            nTrf.Find("dlT/desc").GetComponent<Text>().text = string.Format(dicStudentCalc2.desc,
                Mathf.Abs(dicStudentCalc2.study_ratio) / 100f,
                Mathf.Abs(dicStudentCalc2.qualt_ratio) / 100f);

            nTrf.Find("szT").GetComponent<Text>().text = DescribeTool.GetShowDesc("QualityDesc") + (int)nStudentData.Attr.Qualt;
            DepartCalc3 dicDepartCalc3 = nStudentData.QualtConf();
            nTrf.Find("szT/desc").GetComponent<Text>().text = string.Format(dicDepartCalc3.desc,
                Mathf.Abs(dicDepartCalc3.work_weight) / 100f,
                Mathf.Abs(dicDepartCalc3.wage_ratio) / 100f);

            nTrf.Find("xxT").GetComponent<Text>().text = DescribeTool.GetShowDesc("StudyDesc") + (int)nStudentData.Attr.Study;
            DepartCalc2 dicDepartCalc2 = nStudentData.StudyConf(2);
            nTrf.Find("xxT/desc").GetComponent<Text>().text = string.Format(dicDepartCalc2.desc,
                Mathf.Abs(dicDepartCalc2.up_weight) / 100f);
        }
        #endregion

        #region 设置学业成绩和奖学金
        // Scholarship texts do not depend on student data. They are looked up by college level,
        // then student type, then level type, so all three keys must exist in DepartCalc1s.
        Dictionary<int, DepartCalc1> dicDepartCalc1s = ConfManager.Instance.DepartCalc1s[nCollegeData.Attr.Level.Value][nType];
        DepartCalc1 dicItem = dicDepartCalc1s[(int)StudentLevel.Type.SSL];
        // desc2 receives nfree_weight and up_weight as absolute values over 100, so a weight of 25
        // is shown as 0.25.
        nTrf.Find("sT/desc").GetComponent<Text>().text = string.Format(dicItem.desc2,
            Mathf.Abs(dicItem.nfree_weight) / 100f,
            Mathf.Abs(dicItem.up_weight) / 100f);

        dicItem = dicDepartCalc1s[(int)StudentLevel.Type.SL];
        nTrf.Find("aT/desc").GetComponent<Text>().text = string.Format(dicItem.desc2,
            Mathf.Abs(dicItem.nfree_weight) / 100f,
            Mathf.Abs(dicItem.up_weight) / 100f);

        dicItem = dicDepartCalc1s[(int)StudentLevel.Type.AL];
        nTrf.Find("bT/desc").GetComponent<Text>().text = string.Format(dicItem.desc2,
            Mathf.Abs(dicItem.nfree_weight) / 100f,
            Mathf.Abs(dicItem.up_weight) / 100f);

        dicItem = dicDepartCalc1s[(int)StudentLevel.Type.BL];
        nTrf.Find("cT/desc").GetComponent<Text>().text = string.Format(dicItem.desc2,
            Mathf.Abs(dicItem.nfree_weight) / 100f,
            Mathf.Abs(dicItem.up_weight) / 100f);

        dicItem = dicDepartCalc1s[(int)StudentLevel.Type.CL];
        nTrf.Find("dT/desc").GetComponent<Text>().text = string.Format(dicItem.desc2,
            Mathf.Abs(dicItem.nfree_weight) / 100f,
            Mathf.Abs(dicItem.up_weight) / 100f);

        dicItem = dicDepartCalc1s[(int)StudentLevel.Type.ISL];
        nTrf.Find("eT/desc").GetComponent<Text>().text = string.Format(dicItem.desc2,
            Mathf.Abs(dicItem.nfree_weight) / 100f,
            Mathf.Abs(dicItem.up_weight) / 100f);
        #endregion

        // The kfT tip is the same localized text on every row.
        nTrf.Find("kfT/desc").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc20"));
    }

    /// <summary>
    /// Shows the undergraduate list and hides the other two, then sets the total line. Its own
    /// button is made non-interactable to mark the active tab, and the other two buttons stay
    /// pressable.
    /// </summary>
    public void BKClick()
    {
        Scroll_bk.gameObject.SetActive(true);
        Scroll_yjs.gameObject.SetActive(false);
        Scroll_bs.gameObject.SetActive(false);
        // Id 0 shows the school-wide total from CollegeMgr.GetStuCount. Otherwise the count comes
        // from that college's StudentMgr, which is looked up again by id.
        if (dicSchoolID == 0)
        {
            transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc"))
                + StageManager.Instance.School.CollegeMgr.GetStuCount((int)StudentType.本科);
        }
        else
        {
            transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc"))
                + StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).StudentMgr.GetCount((int)StudentType.本科);
        }

        transform.Find("bkBtn").GetComponent<Button>().interactable = false;
        transform.Find("yjsBtn").GetComponent<Button>().interactable = true;
        transform.Find("bsBtn").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Same steps as BKClick for the graduate list and count, with only yjsBtn disabled.
    /// </summary>
    public void YJSClick()
    {
        Scroll_bk.gameObject.SetActive(false);
        Scroll_yjs.gameObject.SetActive(true);
        Scroll_bs.gameObject.SetActive(false);
        if (dicSchoolID == 0)
        {
            transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc"))
                + StageManager.Instance.School.CollegeMgr.GetStuCount((int)StudentType.研究生);
        }
        else
        {
            transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc"))
                + StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).StudentMgr.GetCount((int)StudentType.研究生);
        }

        transform.Find("bkBtn").GetComponent<Button>().interactable = true;
        transform.Find("yjsBtn").GetComponent<Button>().interactable = false;
        transform.Find("bsBtn").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Same pattern for the doctoral list and count, disabling only bsBtn.
    /// </summary>
    public void BSClick()
    {
        Scroll_bk.gameObject.SetActive(false);
        Scroll_yjs.gameObject.SetActive(false);
        Scroll_bs.gameObject.SetActive(true);
        if (dicSchoolID == 0)
        {
            transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc"))
                + StageManager.Instance.School.CollegeMgr.GetStuCount((int)StudentType.博士);
        }
        else
        {
            transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc"))
                + StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).StudentMgr.GetCount((int)StudentType.博士);
        }

        transform.Find("bkBtn").GetComponent<Button>().interactable = true;
        transform.Find("yjsBtn").GetComponent<Button>().interactable = true;
        transform.Find("bsBtn").GetComponent<Button>().interactable = false;
    }

}
