/*
 * Shows an estimate screen: a list of colleges whose building is in normal state, with their
 * student counts, and a detail panel that breaks one college's students down by level and grade
 * with predicted figures. InitUI fills the college list, and each row's button passes the college
 * id to XQClick, which opens the detail panel on the StudentType.本科 tab. On a college's first
 * open, InitXQ fills the showRate cache from StudentData.Predict for all three levels and reuses
 * it on tab switches until the next InitUI clears it. InitXQ also sets the title and rows, and the
 * tab methods then set which tab button is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Data;
using SchoolMaster.Conf;

public class EstimatePanel : FormControl {
    /// <summary>
    /// Prediction cache keyed by college Attr.Ident, then by (int)StudentType, then by
    /// StudentGrade.grade. A grade gets an entry only if it had a StudentData when the cache was
    /// filled.
    /// </summary>
    Dictionary<int, Dictionary<int, Dictionary<int, EstimateJud>>> showRate = new Dictionary<
        int,
        Dictionary<int, Dictionary<int, EstimateJud>>
    >();
    public Transform xqListPanel;
    public Transform xqListParent;
    public Transform itemParent;
    /// <summary>
    /// Level and college id of the detail panel's last fill; the tab buttons reuse dicSchoolID so
    /// switching level stays on the same college.
    /// </summary>
    StudentType dicType;
    int dicSchoolID;
    /// <summary>
    /// The detail panel starts hidden; InitXQ shows it only after it has built at least one row.
    /// </summary>
    void Awake() {
        xqListPanel.gameObject.SetActive(false);
    }
    public void InitUI() {
        Dictionary<int, CollegeItem> dataList = ConfManager.Instance.CollegeItems;
        int indexItem = 0;
        // All rows are hidden first, so rows left from a longer earlier list stay hidden.
        for (int i = 0; i < itemParent.childCount; i++) {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int, CollegeItem> item in dataList) {
            CollegeItem collegeItem = item.Value;
            CollegeData collegeData = StageManager.Instance.School.CollegeMgr.GetData(collegeItem.id);
            // Colleges with no data, or whose building is in any state other than
            // BuildState.Normal, get no row.
            if (collegeData == null || collegeData.Build.State != BuildState.Normal) continue;
            Transform itemTransfrom = null;
            // Rows are reused by index; when the list outgrows the existing children, child 0 is
            // cloned as the template, so itemParent must keep at least one child.
            if (indexItem < itemParent.childCount) {
                itemTransfrom = itemParent.GetChild(indexItem);
            } else {
                itemTransfrom = Instantiate(itemParent.GetChild(0).gameObject).transform;
                itemTransfrom.SetParent(itemParent);
                // SetParent keeps the world transform by default, which can alter the clone's
                // scale under a scaled parent, so local scale is set back to 1.
                itemTransfrom.localScale = new Vector3(1, 1, 1);
            }
            itemTransfrom.gameObject.SetActive(true);
            itemTransfrom.Find("nameT").GetComponent<Text>().text = collegeItem.name;
            itemTransfrom.Find("numberT").GetComponent<Text>().text =
                LanguageTool.Get(ConfManager.Instance.GetShowDesc("StudentDesc"))
                + ":"
                + DescribeTool.ValueAddUnit(collegeData.StudentMgr.GetCount());
            // The button carries the college id, which XQClick reads back from nData.
            itemTransfrom.Find("xqBtn").GetComponent<itemBtn>().InitBtn(new itemBtn.ClickEvents(XQClick), collegeItem.id);
            indexItem++;
        }
        // Student counts can change between opens, so the cache is dropped whenever the list is
        // rebuilt and refilled on the next detail open.
        showRate.Clear();
    }
    private void InitRate(CollegeData college, StudentType studentType) {
        int syear = StageManager.Instance.School.Syear;
        if (!showRate.ContainsKey(college.Attr.Ident)) {
            showRate[college.Attr.Ident] = new Dictionary<int, Dictionary<int, EstimateJud>>();
        }
        // The level dictionary is created only when absent, so a repeat call for the same college
        // and level overwrites per-grade entries instead of replacing the whole dictionary.
        if (!showRate[college.Attr.Ident].ContainsKey((int)studentType)) {
            Dictionary<int, EstimateJud> ejList = new Dictionary<int, EstimateJud>();
            showRate[college.Attr.Ident][(int)studentType] = ejList;
        }
        // Each configured grade is matched to the student group of year Syear + grade.year; with
        // Syear 5 and a grade offset of 1, the group for year 6 is asked for its prediction.
        foreach (StudentGrade item in ConfManager.Instance.StudentGrades[(int)studentType].Values) {
            StudentData studentData = college.StudentMgr.GetData((int)studentType, syear + item.year);
            if (studentData != null) {
                EstimateJud ej = new EstimateJud();
                // Predict fills all six fields of the new entry through out parameters.
                studentData.Predict(
                    out ej.work_count,
                    out ej.up_count,
                    out ej.avg_wage,
                    out ej.nfree_rate,
                    out ej.work_rate,
                    out ej.up_rate
                );
                showRate[college.Attr.Ident][(int)studentType][item.grade] = ej;
            }
        }
    }
    public void XQClick(itemBtn btn) {
        // nData holds the college id that InitUI set on the button.
        dicSchoolID = (int)btn.nData;
        bkBtn();
    }
    private void InitXQ(StudentType studentType, int nSchoolID) {
        dicType = studentType;
        dicSchoolID = nSchoolID;
        ConfManager confManager = ConfManager.Instance;
        CollegeData collegeData = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        // All three levels are computed together on the first open of a college, so later tab
        // switches for that college read the cache without calling Predict again.
        if (!showRate.ContainsKey(collegeData.Attr.Ident)) {
            InitRate(collegeData, StudentType.本科);
            InitRate(collegeData, StudentType.研究生);
            InitRate(collegeData, StudentType.博士);
        }
        if (studentType == StudentType.本科) {
            xqListPanel.Find("title").GetComponent<Text>().text = LanguageTool.Get(
                confManager.GetShowDesc("graduationDesc13")
            );
        } else if (studentType == StudentType.研究生) {
            xqListPanel.Find("title").GetComponent<Text>().text = LanguageTool.Get(
                confManager.GetShowDesc("graduationDesc14")
            );
        } else if (studentType == StudentType.博士) {
            xqListPanel.Find("title").GetComponent<Text>().text = LanguageTool.Get(
                confManager.GetShowDesc("graduationDesc15")
            );
        }
        // Rows from a previous level are hidden first, because the new level can have fewer
        // grades or none.
        for (int i = 0; i < xqListParent.childCount; i++) {
            xqListParent.GetChild(i).gameObject.SetActive(false);
        }
        // Without any students of this level, a tip is shown over the emptied list.
        if (!collegeData.StudentMgr.Datas.ContainsKey((int)dicType)) {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(confManager.GetShowDesc("TipsDesc6")));
            return;
        }
        int indexItem = 0;
        int studyDate = StageManager.Instance.School.Syear;
        foreach (StudentGrade grade in confManager.StudentGrades[(int)dicType].Values) {
            int year = studyDate + grade.year;
            StudentData studentData = collegeData.StudentMgr.GetData((int)dicType, year);
            // Rows are built only for grades where StudentData exists, the same test InitRate used
            // when filling the cache, so the grade key below was stored for this level.
            if (studentData == null) continue;
            Transform itemTransfrom = null;
            if (indexItem < xqListParent.childCount) {
                itemTransfrom = xqListParent.GetChild(indexItem);
            } else {
                itemTransfrom = Instantiate(xqListParent.GetChild(0).gameObject).transform;
                itemTransfrom.SetParent(xqListParent);
                itemTransfrom.localScale = new Vector3(1, 1, 1);
            }
            itemTransfrom.gameObject.SetActive(true);
            int work_count = showRate[nSchoolID][(int)dicType][grade.grade].work_count;
            int up_count = showRate[nSchoolID][(int)dicType][grade.grade].up_count;
            int avg_wage = showRate[nSchoolID][(int)dicType][grade.grade].avg_wage;
            float nfree_rate = showRate[nSchoolID][(int)dicType][grade.grade].nfree_rate;
            float work_rate = showRate[nSchoolID][(int)dicType][grade.grade].work_rate;
            float up_rate = showRate[nSchoolID][(int)dicType][grade.grade].up_rate;
            itemTransfrom.Find("nameT").GetComponent<Text>().text = grade.name;
            itemTransfrom.Find("allNumberT").GetComponent<Text>().text =
                LanguageTool.Get(confManager.GetShowDesc("graduationDesc4")) + studentData.AllCount.ToString();
            // The rate is printed as stored with a percent sign, not multiplied by 100: a stored
            // 7.5 prints as 7.50%.
            itemTransfrom.Find("jyT").GetComponent<Text>().text =
                LanguageTool.Get(confManager.GetShowDesc("graduationDesc7"))
                + System.Convert.ToDouble(nfree_rate).ToString("0.00")
                + "%";
            itemTransfrom.Find("salaryT").GetComponent<Text>().text =
                LanguageTool.Get(confManager.GetShowDesc("graduationDesc8")) + avg_wage.ToString();
            // Bachelor and master rows show the further-study count and rate. Doctor rows blank
            // both fields.
            if (studentType == StudentType.本科) {
                itemTransfrom.Find("yjsNumberT").GetComponent<Text>().text =
                    LanguageTool.Get(confManager.GetShowDesc("graduationDesc5")) + up_count.ToString();
                itemTransfrom.Find("sxlT").GetComponent<Text>().text =
                    LanguageTool.Get(confManager.GetShowDesc("EnrollmentRateDesc"))
                    + System.Convert.ToDouble(up_rate).ToString("0.00")
                    + "%";
            } else if (studentType == StudentType.研究生) {
                itemTransfrom.Find("yjsNumberT").GetComponent<Text>().text =
                    LanguageTool.Get(confManager.GetShowDesc("graduationDesc6")) + up_count.ToString();
                itemTransfrom.Find("sxlT").GetComponent<Text>().text =
                    LanguageTool.Get(confManager.GetShowDesc("EnrollmentRateDesc"))
                    + System.Convert.ToDouble(up_rate).ToString("0.00")
                    + "%";
            } else if (studentType == StudentType.博士) {
                itemTransfrom.Find("yjsNumberT").GetComponent<Text>().text = "";
                itemTransfrom.Find("sxlT").GetComponent<Text>().text = "";
            }
            // The details button carries the StudentData itself, which SJBtn casts back to open
            // the student data panel.
            itemTransfrom.Find("sjBtn").GetComponent<itemBtn>().InitBtn(new itemBtn.ClickEvents(SJBtn), studentData);
            indexItem++;
        }
        // A level can be present in Datas yet have no group in any configured grade year; then the
        // same tip is shown and the panel's active state is left as it was.
        if (indexItem < 1) {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(confManager.GetShowDesc("TipsDesc6")));
            return;
        }
        xqListPanel.gameObject.SetActive(true);
    }
    public void SJBtn(itemBtn btn) {
        StudentData data = (StudentData)btn.nData;
        UIManage.nInstace.ShowStudentDataPanel(true, data);
    }
    public void CloseXQListPanel() {
        xqListPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Tab handler: refills the detail panel for StudentType.本科, disables its own tab button so the
    /// current tab cannot be pressed again, and enables the other two.
    /// </summary>
    public void bkBtn() {
        InitXQ(StudentType.本科, dicSchoolID);
        xqListPanel.Find("bkBtn").GetComponent<Button>().interactable = false;
        xqListPanel.Find("yjsBtn").GetComponent<Button>().interactable = true;
        xqListPanel.Find("bsBtn").GetComponent<Button>().interactable = true;
    }
    /// <summary>
    /// Same pattern as bkBtn, for StudentType.研究生.
    /// </summary>
    public void yjsBtn() {
        InitXQ(StudentType.研究生, dicSchoolID);
        xqListPanel.Find("bkBtn").GetComponent<Button>().interactable = true;
        xqListPanel.Find("yjsBtn").GetComponent<Button>().interactable = false;
        xqListPanel.Find("bsBtn").GetComponent<Button>().interactable = true;
    }
    /// <summary>
    /// Same pattern as bkBtn, for StudentType.博士.
    /// </summary>
    public void bsBtn() {
        InitXQ(StudentType.博士, dicSchoolID);
        xqListPanel.Find("bkBtn").GetComponent<Button>().interactable = true;
        xqListPanel.Find("yjsBtn").GetComponent<Button>().interactable = true;
        xqListPanel.Find("bsBtn").GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// Opens the detail panel for a given college directly, always starting on the StudentType.本科
    /// tab.
    /// </summary>
    public void InitData(int nSchoolID) {
        dicSchoolID = nSchoolID;
        bkBtn();
    }
}
/// <summary>
/// One grade's prediction as returned by StudentData.Predict; the panel displays avg_wage,
/// nfree_rate, up_count and up_rate.
/// </summary>
public class EstimateJud {
    public int work_count;
    public int up_count;
    public int avg_wage;
    public float nfree_rate;
    public float work_rate;
    public float up_rate;
}
