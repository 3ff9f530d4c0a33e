/*
 * Shows student counts for three student types, one scroll list each, broken down by grade and by
 * level, with three tab buttons that switch between the lists. InitUI fills the rows of bkParent,
 * yjsParent and bsParent from the grade config of each type. BKClick, YJSClick and BSClick each
 * show one scroll, write that type's overall total and lock their own tab button. Awake selects
 * the first tab, so its total is read when the panel wakes, not when InitUI runs. Rows are never
 * cloned, so each parent needs at least as many children as there are configured grades for that
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Data;
using SchoolMaster.Conf;
using UnityEngine.UI;
using DG.Tweening;
using static ConfigType;


public class AllStudentXQPanel : FormControl
{
    /// <summary>
    /// Each Scroll_ transform is the container toggled by the tab buttons. The matching Parent
    /// holds one prefilled row per grade.
    /// </summary>
    public Transform Scroll_bk;
    public Transform bkParent;
    public Transform Scroll_yjs;
    public Transform yjsParent;
    public Transform Scroll_bs;
    public Transform bsParent;

    private void Awake()
    {
        // Opening on the 本科 tab sets the visible scroll, the total text and the button states
        // before anything else runs.
        BKClick();
    }

    //初始化
    public void InitUI()
    {
        CollegeMgr collegemgr = StageManager.Instance.School.CollegeMgr;
        //院校名
        transform.Find("title").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("schoolDesc1"));


        //学级
        Dictionary<int, StudentLevel> levelDic = ConfManager.Instance.StudentLevels;

        
        //本科学生
        int level = (int)StudentType.本科;
        // level holds a StudentType value. It is the key into StudentGrades and the first argument
        // to every GetStuCount call below.
        level = (int)StudentType.本科;
        Dictionary<int, StudentGrade> gradeDic = ConfManager.Instance.StudentGrades[level];
        // i is the row position. Grades are matched to rows in the dictionary's enumeration order,
        // so the first grade fills child 0.
        int i = 0;
        foreach (KeyValuePair<int, StudentGrade> pair in gradeDic)
        {
            Transform tran = bkParent.GetChild(i);
            tran.Find("nameT").GetComponent<Text>().text = pair.Value.name;
            // GetStuCount called without a level gives the row's total for this type and grade.
            // The six lines below each pass one StudentLevel.Type to get the count for that level.
            tran.Find("allT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + collegemgr.GetStuCount(level, pair.Value.grade).ToString();
            // levelDic is keyed by the StudentLevel.Type value, and the entry's name is the label
            // before the colon.
            tran.Find("sT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.SSL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.SSL).ToString();
            tran.Find("aT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.SL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.SL).ToString();
            tran.Find("bT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.AL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.AL).ToString();
            tran.Find("cT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.BL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.BL).ToString();
            tran.Find("dT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.CL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.CL).ToString();
            tran.Find("eT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.ISL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.ISL).ToString();

            i++;
        }

        //研究生学生
        level = (int)StudentType.研究生;
        gradeDic = ConfManager.Instance.StudentGrades[level];
        // i is reset so graduate rows start again at the first child of yjsParent.
        i = 0;
        foreach (KeyValuePair<int, StudentGrade> pair in gradeDic)
        {
            Transform tran = yjsParent.GetChild(i);
            tran.Find("nameT").GetComponent<Text>().text = pair.Value.name;
            tran.Find("allT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + collegemgr.GetStuCount(level, pair.Value.grade).ToString();
            tran.Find("sT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.SSL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.SSL).ToString();
            tran.Find("aT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.SL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.SL).ToString();
            tran.Find("bT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.AL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.AL).ToString();
            tran.Find("cT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.BL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.BL).ToString();
            tran.Find("dT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.CL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.CL).ToString();
            tran.Find("eT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.ISL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.ISL).ToString();

            i++;
        }
       
        //博士学生
        level = (int)StudentType.博士;
        gradeDic = ConfManager.Instance.StudentGrades[level];
        // i is reset once more for the doctoral rows under bsParent.
        i = 0;
        foreach (KeyValuePair<int, StudentGrade> pair in gradeDic)
        {
            Transform tran = bsParent.GetChild(i);
            tran.Find("nameT").GetComponent<Text>().text = pair.Value.name;
            tran.Find("allT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + collegemgr.GetStuCount(level, pair.Value.grade).ToString();
            tran.Find("sT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.SSL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.SSL).ToString();
            tran.Find("aT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.SL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.SL).ToString();
            tran.Find("bT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.AL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.AL).ToString();
            tran.Find("cT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.BL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.BL).ToString();
            tran.Find("dT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.CL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.CL).ToString();
            tran.Find("eT").GetComponent<Text>().text = levelDic[(int)StudentLevel.Type.ISL].name + ":" + collegemgr.GetStuCount(level, pair.Value.grade, (int)StudentLevel.Type.ISL).ToString();

            i++;
        }
    }

    //选择本科区
    public void BKClick()
    {
        // Exactly one of the three scrolls is active after each tab method.
        Scroll_bk.gameObject.SetActive(true);
        Scroll_yjs.gameObject.SetActive(false);
        Scroll_bs.gameObject.SetActive(false);

        // The total here passes only the type, so it spans all grades and levels of 本科, formatted
        // by DescribeTool.ValueAddUnit.
        transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) +  DescribeTool.ValueAddUnit(StageManager.Instance.School.CollegeMgr.GetStuCount((int)StudentType.本科));
        // The current tab's button is made non-interactable, and the other two are enabled. This
        // pattern repeats in each tab method.
        transform.Find("bkBtn").GetComponent<Button>().interactable = false;
        transform.Find("yjsBtn").GetComponent<Button>().interactable = true;
        transform.Find("bsBtn").GetComponent<Button>().interactable = true;
    }

    //选择研究生区
    public void YJSClick()
    {
        Scroll_bk.gameObject.SetActive(false);
        Scroll_yjs.gameObject.SetActive(true);
        Scroll_bs.gameObject.SetActive(false);

        // Same total as in BKClick, but for 研究生.
        transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + DescribeTool.ValueAddUnit(StageManager.Instance.School.CollegeMgr.GetStuCount((int)StudentType.研究生));
        transform.Find("bkBtn").GetComponent<Button>().interactable = true;
        transform.Find("yjsBtn").GetComponent<Button>().interactable = false;
        transform.Find("bsBtn").GetComponent<Button>().interactable = true;
    }

    //选择博士区
    public void BSClick()
    {
        Scroll_bk.gameObject.SetActive(false);
        Scroll_yjs.gameObject.SetActive(false);
        Scroll_bs.gameObject.SetActive(true);

        // Same total for 博士.
        transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TotalDesc")) + DescribeTool.ValueAddUnit(StageManager.Instance.School.CollegeMgr.GetStuCount((int)StudentType.博士));
        transform.Find("bkBtn").GetComponent<Button>().interactable = true;
        transform.Find("yjsBtn").GetComponent<Button>().interactable = true;
        transform.Find("bsBtn").GetComponent<Button>().interactable = false;
    }
}
