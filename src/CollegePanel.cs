/*
 * Drives one college's UI panel in a Unity scene. InitUI stores the college id in dicSchoolID, and
 * the handlers read that field to fetch the college's CollegeData from StageManager, so InitUI
 * must run before any button handler. Five tab handlers each switch which sub-panel is visible and
 * disable the button of the tab they show. Most lists reuse the existing child rows under a
 * content Transform and clone the first child when more rows are needed. Recruiting runs through
 * RecruitClick then RecruitYes, or RecruitNpcClick, NPCRecruitYes and NPCRecruitBack, and UpdateZP
 * refreshes the NPC list either for free or after a rewarded ad.
 */
using System.Collections;
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

/// <summary>
/// Every public reference below is dereferenced by the handlers without null checks but never
/// assigned in this class, so each must be set on the component before the panel is used.
/// </summary>
public class CollegePanel : FormControl {
    public GameObject xqPanel;
    public GameObject zpPanel;
    public GameObject kyPanel;
    public GameObject facilitiesPanel;
    public GameObject majorPanel;
    public GameObject xxkPanel;
    public GameObject recruitTipPanel;
    public GameObject recruitNPCPanel;
    public TeacherXQPanel teacherXQPanel;
    public StudentXQPanel studentXQPanel;
    public ResearchPanel researchpanel;
    /// <summary>
    /// ssItem, xsItem and cjItem are the three summary rows that InitXQPanel fills; cjItem's wzBtn,
    /// zlBtn and jxBtn labels show the counts that the CJWZClick, CJZLClick and CJJXClick guards
    /// test.
    /// </summary>
    public Transform ssItem;
    public Transform xsItem;
    public Transform cjItem;
    /// <summary>
    /// InitXQPanel fills this with one line per student kind whose TeacherEnough result is
    /// non-empty, and hides the text's parent object when the text ends up empty.
    /// </summary>
    public Text nTeachingTxt;
    /// <summary>
    /// phPanel is the ranking window that ShowPHPanel opens, and phParent holds its fixed set of
    /// rank rows, which are reused and never cloned.
    /// </summary>
    public Transform phPanel;
    public Transform phParent;
    public ScorePanel nScorePanel;
    public HistoryPanel nHistoryPanel;
    /// <summary>
    /// Key into ConfManager.CollegeItems, CollegeMgr.GetData and the other per-college config
    /// tables; only InitUI assigns it, so it stays 0 until InitUI runs.
    /// </summary>
    int dicSchoolID;
    /// <summary>
    /// Fills the help texts of xxkPanel and majorPanel from the config keys ElectivHelpDesc and
    /// SubjectHelpDesc, passed through LanguageTool for the current language.
    /// </summary>
    private void Awake()
    {
        xxkPanel.transform.Find("desc").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("ElectivHelpDesc"));
        // Guide "4" starts whenever the school's Aguide list lacks "colg"; LevelBtnClick appends
        // "colg", so the guide keeps starting on each Awake until the level button has been
        // pressed once.
        if (!StageManager.Instance.School.Aguide.Exist("colg")) {
            GuideControl.Instance.StartGuide("4", null);
        }
        majorPanel.transform.Find("Desc").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("SubjectHelpDesc"));
    }

    public void InitUI(int nSchoolID)
    {
        // Must be assigned before XQClick, because XQClick fetches the college data by
        // dicSchoolID.
        dicSchoolID = nSchoolID;
        //当前学校数据
        XQClick();
        //显示数据
        var zpPanel = this.zpPanel.transform.Find("Scroll_ZP/Viewport/Content");
        //学校基本信息
        CollegeItem collegeItem = ConfManager.Instance.CollegeItems[dicSchoolID];
        transform.Find("title").GetComponent<Text>().text = collegeItem.name;
        phPanel.Find("title").GetComponent<Text>().text = collegeItem.name;
        CollegeData collegeData = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        // Level 0 is displayed with the name of CollegeLevels entry 1; a college with Level.Value
        // 0 and one with 1 show the same label.
        int n_lv = collegeData.Attr.Level.Value;
        if (n_lv == 0) {
            n_lv = 1;
        }
        transform.Find("LevelBtn/Text").GetComponent<Text>().text = ConfManager.Instance.CollegeLevels[n_lv].name;
        int year = 0;
        int month = 0;
        int day = 0;
        // IntToTime splits the stored birth integer into year, month and day, and TimeDesc is a
        // format template that receives them as arguments 0, 1 and 2.
        CommonTool.IntToTime(collegeData.Attr.Birth, out year, out month, out day);
        transform.Find("TimeText").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("BuildDesc1")) +
                                                               string.Format(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TimeDesc")),
                                                                             year, month, day);
        transform.Find("ScoreBtn/scoreT").GetComponent<Text>().text =
            LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("scoreDesc")) +
            collegeData.Score;
        //当前学校信息
        InitXQPanel(collegeData);
        var ns = ConfManager.Instance.RecruitKinds;

        int n = 0;

        // Row n is reused if the content already has that many children; otherwise child 0 is
        // cloned. For example, with 4 recruit kinds and 2 existing rows, rows 0 and 1 are reused
        // and two clones are appended.
        foreach (var item in ns) {
            Transform t = null;
            if (n < zpPanel.childCount)
            {
                t = zpPanel.GetChild(n);
            } else
            {
                // Cloning needs at least one child under the content object to serve as the
                // template, since GetChild(0) throws on an empty transform.
                t = Instantiate(zpPanel.GetChild(0).gameObject).transform;
                t.SetParent(zpPanel);
                // SetParent keeps the world transform by default, which can change the clone's
                // local scale, so the scale is reset to 1 afterwards.
                t.localScale = new Vector3(1, 1, 1);
            }
            t.gameObject.SetActive(true);
            t.Find("nameT").GetComponent<Text>().text = item.Value.name;
            t.Find("descT").GetComponent<Text>().text = "(" + item.Value.desc + ")";
            // Only a positive cost goes through ValueAddUnit; any other cost prints a literal 0,
            // so a cost of -5 also shows as 0.
            if (item.Value.cost > 0)
            {
                t.Find("hfT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("SpendDesc")) + DescribeTool.ValueAddUnit(item.Value.cost);
            } else
            {
                t.Find("hfT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("SpendDesc")) + 0.ToString();
            }
            // InitBtn stores the recruit kind in the itemBtn, and RecruitClick or RecruitNpcClick
            // later casts btn.nData back to int to get it; kinds with npc 0 recruit directly, all
            // others open the NPC list.
            if (item.Value.npc == 0)
            {
                t.Find("Btn").GetComponent<itemBtn>().InitBtn(RecruitClick, item.Value.kind);
                t.Find("Btn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("RecruitDesc"));

            } else
            {
                t.Find("Btn").GetComponent<itemBtn>().InitBtn(RecruitNpcClick, item.Value.kind);
                t.Find("Btn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("DetailsDesc"));
            }

            n++;
        }

        // Sets the NPC refresh button's labels once when the panel is built; UpdateZP switches
        // them to the updateDesc2 and TipsDesc21 pair after the free refresh is used.
        if (collegeData.RecruitMgr.CanRefresh())
        {
            recruitNPCPanel.transform.Find("sxBtn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("updateDesc1"));
            recruitNPCPanel.transform.Find("sxBtn/desc").GetComponent<Text>().text = "";
        } else
        {
            recruitNPCPanel.transform.Find("sxBtn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("updateDesc2"));
            recruitNPCPanel.transform.Find("sxBtn/desc").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc21"));
        }
    }
	#region 学校排行
    //关闭排行
    public void ClosePHPanel()
    {

        phPanel.gameObject.SetActive(false);
    }

	/// <summary>
	/// 学校排行
	/// </summary>
	public void ShowPHPanel()
    {

        // Hides every rank row before the request, so rows from an earlier request never show
        // while the new one is pending, and all stay hidden if it fails.
        for (int i = 0; i < phParent.childCount; i++)
        {
            phParent.GetChild(i).gameObject.SetActive(false);

        }

       
        // The request is asynchronous, so this method returns right away and the callback fills
        // the rows whenever the response arrives.
        NetworkTool.AsyncGet(this, StageManager.Instance.SaveUrl(dicSchoolID), (bool flag, string data) =>
        {
            // On failure a TipsDesc16 toast is shown, and the panel, already opened below, stays
            // open with all rows hidden.
            if (!flag)
            {
				PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc16")));
				return;
            }
            // The response must be a JSON object with a "rank" value and a "ranks" array whose
            // entries carry name, time, score and level fields; a missing key or a non-numeric
            // time or level throws inside the callback.
            var n_hashtable = MiniJson.jsonDecode(data) as Hashtable;
            var n_rank = n_hashtable["rank"].ToString();
            var n_list = n_hashtable["ranks"] as ArrayList;
            var schoolname = ConfManager.Instance.CollegeItems[dicSchoolID].name;
            this.phPanel.Find("PHText").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("rankDesc")) + n_rank;
            for (int i = 0; i < n_list.Count; i++)
            {
                // At most phParent.childCount entries are shown, with no cloning; with 20 entries
                // and 10 rows only the first 10 appear.
                if (i >= this.phParent.childCount)
                {
                    break;
                }
                var n_data = n_list[i] as Hashtable;
                var n_item = this.phParent.GetChild(i);
                n_item.gameObject.SetActive(true);
				n_item.Find("nameT").GetComponent<Text>().text = n_data["name"].ToString() + LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("SchoolDesc")) + "-" + schoolname;
                // The displayed rank is the position in the returned array plus one, while the
                // player's own rank comes from the separate "rank" field.
                n_item.Find("rankT").GetComponent<Text>().text = (i + 1).ToString();
                var n_time = int.Parse(n_data["time"].ToString());
                int year = 0;
                int month = 0;
                int day = 0;
                CommonTool.IntToTime(n_time, out year, out month, out day);
                n_item.Find("timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TimeDesc")),
                                                                               year, month, day);
                n_item.Find("scoreT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("scoreDesc")) + n_data["score"].ToString();
                int n_level = int.Parse(n_data["level"].ToString());
                // The returned level is used directly as the CollegeLevels key, without the 0-to-1
                // display mapping InitUI applies.
                n_item.Find("levelT").GetComponent<Text>().text = ConfManager.Instance.CollegeLevels[n_level].name;

            }
        });

        // Runs right after the request is sent, so the panel opens before the callback has filled
        // any rows.
        this.phPanel.gameObject.SetActive(true);
    }
	#endregion 
	#region 学校详情
    /// <summary>
    /// Recomputes the summary rows from the given data each time it is called, so XQClick calls it
    /// on every tab switch to show the current values.
    /// </summary>
    public void InitXQPanel(CollegeData nCollegeData)
    {
        Dictionary<int, CbuildData> nDatas = nCollegeData.CbuildMgr.Datas;
        //设施维护 学生数  老师数量
        int baseKeepCost = 0;
        // Only buildings above level 0 add upkeep, read from CbuildLevels[building key][level];
        // for buildings at levels 2 and 0, only the first's level-2 keep_cost is summed.
        foreach (var building in nDatas)
        {
            if (building.Value.Level > 0)
            {
                CbuildLevel nBuildData = ConfManager.Instance.CbuildLevels[building.Key][building.Value.Level];
                baseKeepCost += nBuildData.keep_cost;
            }
        }

        ssItem.Find("whT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(baseKeepCost);
        // The count is every entry in CbuildMgr.Datas, including level-0 buildings that added no
        // upkeep above.
        ssItem.Find("numberT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("NumberDesc"))+  nDatas.Count;
        xsItem.Find("gzT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("WagesDesc")) + ":" + DescribeTool.ValueAddUnit(nCollegeData.TeacherMgr.GetWage());
        xsItem.Find("jsT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TeacherDesc")) + ":" + nCollegeData.TeacherMgr.GetCount();
        xsItem.Find("xsT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("StudentDesc")) + ":" + nCollegeData.StudentMgr.GetCount();
        cjItem.Find("wzBtn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("ArticleDesc")) + ":" + nCollegeData.TotalArticle();
        cjItem.Find("zlBtn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("PatentDesc")) + ":" + nCollegeData.TotalPatent();
        cjItem.Find("jxBtn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("PrizeDesc")) + ":" + nCollegeData.TotalAwards();
        string nText = "";
        // For each student kind, TeacherEnough returns grade keys for StudentGrades[kind]; a
        // non-empty result adds a lackDesc heading for the three listed StudentType values, then
        // each grade name followed by ';', then a newline. Any other kind adds names without a
        // heading.
        foreach (var item in ConfManager.Instance.StudentKinds.Values) {
            var nTeacher = nCollegeData.TeacherEnough(item.kind);
            if (nTeacher.Count > 0) {
                Debug.Log("学校类型:" + item.kind);
                if (item.kind == (int)StudentType.本科) {
                    nText += LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("lackDesc1"));
                } else if (item.kind == (int)StudentType.研究生) {
                    nText += LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("lackDesc2"));
                } else if (item.kind == (int)StudentType.博士) {
                    nText += LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("lackDesc3"));
                }
                foreach (var i in nTeacher) {
                    var nStuName = ConfManager.Instance.StudentGrades[item.kind][i].name;
                    nText += nStuName + ";";
                }
                nText += "\n";
            }
        }
        nTeachingTxt.text = nText;
        // Hides the parent container when no kind produced text, so an empty box is never left on
        // screen.
        if(nTeachingTxt.text == "") {
            nTeachingTxt.transform.parent.gameObject.SetActive(false);
        } else {
            nTeachingTxt.transform.parent.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 学校详情点击事件
    /// </summary>
    public void XQClick()
    {
        studentXQPanel.gameObject.SetActive(false);
        teacherXQPanel.gameObject.SetActive(false);
        researchpanel.gameObject.SetActive(false);
        xqPanel.SetActive(true);
        CollegeData nCollegeData = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        InitXQPanel(nCollegeData);
        // kyPanel is set inactive by all five tab handlers; the research tab shows researchpanel
        // instead.
        kyPanel.SetActive(false);
        zpPanel.SetActive(false);
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("zpBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("jsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xqBtn").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// 科研点击事件
    /// </summary>
    public void KYClick()
    {
        // The research view is filled for the current college before it is shown, so it reflects
        // data at the moment the tab is pressed.
        researchpanel.InitUI(dicSchoolID);
        researchpanel.gameObject.SetActive(true);
        studentXQPanel.gameObject.SetActive(false);
        teacherXQPanel.gameObject.SetActive(false);
        researchpanel.gameObject.SetActive(true);
        xqPanel.SetActive(false);
        kyPanel.SetActive(false);
        zpPanel.SetActive(false);
        transform.Find("kyBtn").GetComponent<Button>().interactable = false;
        transform.Find("zpBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("jsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xqBtn").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// 教师点击事件
    /// </summary>
    public void JSClick()
    {
        // The teacher view is rebuilt from dicSchoolID on every press of this tab.
        teacherXQPanel.InitUI(dicSchoolID);
        studentXQPanel.gameObject.SetActive(false);
        teacherXQPanel.gameObject.SetActive(true);
        researchpanel.gameObject.SetActive(false);
        xqPanel.SetActive(false);
        kyPanel.SetActive(false);
        zpPanel.SetActive(false);
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("zpBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("jsBtn").GetComponent<Button>().interactable = false;
        transform.Find("xqBtn").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// 招聘点击事件
    /// </summary>
    public void ZPClick()
    {
        // Unlike the other tabs, nothing is rebuilt here; the recruit rows still show what InitUI
        // built.
        studentXQPanel.gameObject.SetActive(false);
        teacherXQPanel.gameObject.SetActive(false);
        researchpanel.gameObject.SetActive(false);
        xqPanel.SetActive(false);
        kyPanel.SetActive(false);
        zpPanel.SetActive(true);
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("zpBtn").GetComponent<Button>().interactable = false;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("jsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xqBtn").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// 学生点击事件
    /// </summary>
    public void XSClick()
    {
        // The student view is rebuilt from dicSchoolID before being activated.
        studentXQPanel.InitUI(dicSchoolID);
        studentXQPanel.gameObject.SetActive(true);
        teacherXQPanel.gameObject.SetActive(false);
        researchpanel.gameObject.SetActive(false);
        xqPanel.SetActive(false);
        kyPanel.SetActive(false);
        zpPanel.SetActive(false);
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("zpBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = false;
        transform.Find("jsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xqBtn").GetComponent<Button>().interactable = true;
    }
    #endregion
    #region  设施详情
	/// <summary>
	/// 设施详情点击事件
	/// </summary>
    public void SSXQClick()
    {
        Debug.Log("设施详情点击");
        // The FacilitiesPanel component is looked up on each press and filled for this college
        // before its object is activated.
        facilitiesPanel.GetComponent<FacilitiesPanel>().InitUI(dicSchoolID);
        facilitiesPanel.gameObject.SetActive(true);
    }
    #endregion
    #region 成绩详情
	/// <summary>
	/// 论文成绩点击事件
	/// </summary>
    public void CJWZClick()
    {
        
        // A college with no articles gets a TipsDesc11 toast instead of an empty achievement
        // panel; CJZLClick uses the same key for patents, and CJJXClick uses TipsDesc12 for
        // awards.
        if (StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).TotalArticle() == 0) {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc11")));
            return;
        }
        UIManage.nInstace.ShowAchievement(true, dicSchoolID, AchievementPanel.AchievenmentType.论文);
    }
	/// <summary>
	/// 专利成绩点击事件
	/// </summary>
    public void CJZLClick()
    {
        // Same guard as CJWZClick, but it checks the patent total.
        if (StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).TotalPatent() == 0) {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc11")));
            return;
        }
        UIManage.nInstace.ShowAchievement(true, dicSchoolID, AchievementPanel.AchievenmentType.专利);
    }
	/// <summary>
	/// 奖项成绩点击事件
	/// </summary>
    public void CJJXClick()
    {
        // Same guard again for the award total, with its own tip key.
        if (StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).TotalAwards() == 0) {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc12")));
            return;
        }
        UIManage.nInstace.ShowAchievement(true, dicSchoolID, AchievementPanel.AchievenmentType.奖项);
    }
    #endregion
    #region 办学场地
    /// <summary>
    /// 专业表面板
    /// </summary>
    public void ShowMajor()
    {
        // Lists this college's subjects with name, day count and cost from SubjectItem1s, and sets
        // each row's button from the subject's state.
        majorPanel.SetActive(true);
        var n_item = majorPanel.transform.Find("Scroll View/Viewport/Content");


        var nDatas = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).SubjectMgr.Datas;
        int nindex = 0;
        // Every row is hidden first, so rows left over from a longer earlier list disappear and
        // only rows reused below become visible.
        for (int i = 0; i < n_item.childCount; i++) {
            n_item.GetChild(i).gameObject.SetActive(false);
        }
        foreach (var item in nDatas) {
            Transform t = null;
            if (nindex < n_item.childCount) {
                t = n_item.GetChild(nindex);
            } else {
                t = Instantiate(n_item.GetChild(0).gameObject).transform;
                t.SetParent(n_item);
                t.localScale = new Vector3(1, 1, 1);
            }
            t.gameObject.SetActive(true);
            var nData = ConfManager.Instance.SubjectItem1s[item.Value.Ident];
            t.Find("nameT").GetComponent<Text>().text = nData.name;
            t.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TimeDesc2")) + nData.days;
            t.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("CostDesc")) + DescribeTool.ValueAddUnit(nData.cost);
            // Reactivated because a placeholder row added on an earlier call hides its Button, and
            // that clone can be reused here as a subject row.
            t.Find("Button").gameObject.SetActive(true);
            // Only Notopen subjects get a live button bound to Build with the subject's dictionary
            // key; interactable is reset to true because a reused row may have been disabled.
            // Opened and Opening rows are disabled, and Opening shows the remaining Days through
            // the TimeDesc3 template.
            if (item.Value.State == SubjectState.Notopen) {
                t.Find("Button").GetComponent<itemBtn>().InitBtn(Build, item.Key);
                t.Find("Button").GetComponent<Button>().interactable = true;
                t.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("Open1Desc"));
            } else if (item.Value.State == SubjectState.Opened) {
                t.Find("Button").GetComponent<Button>().interactable = false;
                t.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("Open2Desc"));
            } else if (item.Value.State == SubjectState.Opening) {
                t.Find("Button").GetComponent<Button>().interactable = false;
                t.Find("Button/Text").GetComponent<Text>().text = string.Format(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TimeDesc3")),item.Value.Days);
            }
            nindex++;
        }


        // When the config lists more subjects for this college than SubjectMgr holds, a
        // placeholder row is added; it is always a fresh clone appended after all existing
        // children, on every call, rather than a reused row.
        var n_all_XZG = ConfManager.Instance.SubjectItem2s[dicSchoolID];
        //待开放的专业
        if (n_all_XZG.Count > nDatas.Count) {
            Transform t = Instantiate(n_item.GetChild(0).gameObject).transform;
            t.SetParent(n_item);
            t.localScale = new Vector3(1, 1, 1);
            t.gameObject.SetActive(true);
            t.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("attractDesc1")) ;
            t.Find("timeT").GetComponent<Text>().text = "";
            t.Find("cionT").GetComponent<Text>().text = "";
            t.Find("Button").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 开放专业
    /// </summary>
    public void Build(itemBtn btn)
    {
        // The key is the SubjectMgr dictionary key given to InitBtn in ShowMajor.
        var nkey = (int)btn.nData;
        var nResult = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).SubjectMgr.Datas[nkey].CanOpen();
        // ErrorCode.正确 is the success code; only then is the subject opened and the list redrawn,
        // otherwise ShowErorrCode reports the returned code.
        if (nResult == ConfigType.ErrorCode.正确) {
            StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).SubjectMgr.Datas[nkey].Open();
            ShowMajor();
        } else {
            ConfigType.ShowErorrCode(nResult);
        }
    }

    /// <summary>
    /// 专业表关闭
    /// </summary>
    public void MajorClose()
    {
        majorPanel.SetActive(false);
    }

    /// <summary>
    /// 显示选修课程面板
    /// </summary>
    public void ShowXXKPanel()
    {
        // Lists this college's electives; each ElectivMgr.Info.Datas entry maps a key in
        // ElectivItem1s to a date integer, which is shown through the TimeDesc4 template.
        xxkPanel.SetActive(true);
        var nDatas = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).ElectivMgr.Info.Datas;
        int nindex = 0;
        var n_item = xxkPanel.transform.Find("Scroll View/Viewport/Content");
        for (int i = 0; i < n_item.childCount; i++) {
            n_item.GetChild(i).gameObject.SetActive(false);
        }
        foreach (var item in nDatas) {
            Transform t = null;
            if (nindex < n_item.childCount) {
                t = n_item.GetChild(nindex);
            } else {
                t = Instantiate(n_item.GetChild(0).gameObject).transform;
                t.SetParent(n_item);
                t.localScale = new Vector3(1, 1, 1);
            }
            t.gameObject.SetActive(true);
            // Unlike ShowMajor, only nameT and timeT are written, so other children of a reused
            // row keep whatever the template or an earlier call left.
            var data = ConfManager.Instance.ElectivItem1s[item.Key];
            t.Find("nameT").GetComponent<Text>().text = data.name;
            int year = 0;
            int month = 0;
            int day = 0;
            CommonTool.IntToTime(item.Value, out year, out month, out day);
            t.Find("timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TimeDesc4")),year,month,day);
            nindex++;
        }

        //吸引学生
        var n_all_XZG = ConfManager.Instance.ElectivItem2s[dicSchoolID];

        // When the config has more electives for this college than are held, a new clone is
        // appended showing attractDesc2 plus ElectivMgr.Progress and a percent sign; with 5
        // configured and 3 held, the row appears.
        if (n_all_XZG.Count > nDatas.Count) {
            Transform t = Instantiate(n_item.GetChild(0).gameObject).transform;
            t.SetParent(n_item);
            t.localScale = new Vector3(1, 1, 1);
            t.gameObject.SetActive(true);
            t.Find("nameT").GetComponent<Text>().text =
                LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("attractDesc2")) 
                + StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).ElectivMgr.Progress.ToString() + "%";
            t.Find("timeT").GetComponent<Text>().text = "";

        }

    }

    public void CloseXXKPanel()
    {
        xxkPanel.SetActive(false);
    }
    #endregion
    #region 招聘相关
	/// <summary>
	/// 招聘点击事件显示 招聘建议界面
	/// </summary>
	/// <param name="btn"></param>
    public void RecruitClick(itemBtn btn)
    {
        // DoRecruit runs first and its result decides whether the tip panel opens at all; on
        // failure the panel stays closed and the error code is shown.
        var nKind = (int)btn.nData;
        var nResult = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).RecruitMgr.DoRecruit(nKind);
        if (nResult == ConfigType.ErrorCode.正确) {//显示选择界面
            int collegeLevel = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).Attr.Level.Value;
            // The raw Level.Value is the key here, with no 0-to-1 mapping, so level 0 reads
            // RecruitCalcs[kind][0].
            var nData = ConfManager.Instance.RecruitCalcs[nKind][collegeLevel];
            var nItems = recruitTipPanel.transform.Find("ItemPanel");
            // Every row is hidden and its slider zeroed first, so values from an earlier recruit
            // do not carry over into this one.
            for (int i = 0; i < nItems.childCount; i++) {
                nItems.GetChild(i).gameObject.SetActive(false);
                nItems.GetChild(i).Find("Slider").GetComponent<Slider>().value = 0;
            }

            // One row per calc entry; ItemPanel needs at least nData.Count children, because
            // GetChild throws past the last one.
            for (int i = 0; i < nData.Count; i++) {
                nItems.GetChild(i).gameObject.SetActive(true);
                nItems.GetChild(i).GetComponent<RecruitItem>().InitData(nData[i]);

            }
            recruitTipPanel.gameObject.SetActive(true);
            // The kind is passed along so RecruitYes receives it through btn.nData.
            recruitTipPanel.transform.Find("YesBtn").GetComponent<itemBtn>().InitBtn(RecruitYes, nKind);
        } else {
            ConfigType.ShowErorrCode(nResult);
        }
    }

	/// <summary>
	/// 显示 招聘建议确认界面
	/// </summary>
	/// <param name="btn"></param>
    public void RecruitYes(itemBtn btn)
    {
        var nKind = (int)btn.nData;
        var nItems = recruitTipPanel.transform.Find("ItemPanel");
        bool flag = false;
		// Every row is checked, including hidden ones, and each row with recruitXZ above 0 sends
		// its teacher_lv and recruitXZ to RecruitStat; for example, two rows at 0 and one at 3
		// produce a single call.
		for (int i = 0; i < nItems.childCount; i++)
        {
            var nc = nItems.GetChild(i).GetComponent<RecruitItem>();
            if (nc.recruitXZ > 0)
            {

                flag = true;
               
                StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).RecruitMgr.RecruitStat(nc.dicRecruitCalc.teacher_lv,
                                                                                  nc.recruitXZ);
            }
        }

        // If at least one row was recruited, the tip panel closes with a Result3Desc toast;
        // otherwise it stays open and an Error1Desc dialog is shown.
        if (flag)
        {
            recruitTipPanel.gameObject.SetActive(false);
			PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("Result3Desc")));
		} else
        {
			TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("Error1Desc")), null, null);
		}
       
    }

	/// <summary>
	/// 显示 人才市场界面
	/// </summary>
	/// <param name="btn"></param>
    public void RecruitNpcClick(itemBtn btn)
    {
        // btn is never read, which lets NPCRecruitBack and YesBackUpdate call this with null to
        // redraw the list.
        recruitNPCPanel.SetActive(true);
        var nDatas = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).RecruitMgr.Npcs.Datas;
        var n_item = recruitNPCPanel.transform.Find("Scroll View/Viewport/Content");
        int nindex = 0;
        for (int i = 0; i < n_item.childCount; i++) {
            n_item.GetChild(i).gameObject.SetActive(false);
        }

            // Every NPC's fee uses the cost of RecruitKinds entry 3, negated and multiplied by the
            // NPC's wage; a wage of 2000 with a cost of -3 shows a fee of 6000.
            RecruitKind ndata = ConfManager.Instance.RecruitKinds[3];
            foreach (var item in nDatas) {
                Transform t = null;
                if (nindex < n_item.childCount) {
                    t = n_item.GetChild(nindex);
                } else {
                    t = Instantiate(n_item.GetChild(0).gameObject).transform;
                    t.SetParent(n_item);
                    t.localScale = new Vector3(1, 1, 1);
                }
                t.gameObject.SetActive(true);
                t.Find("nameT").GetComponent<Text>().text = item.Value.Name;
                t.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("WagesDesc")) + DescribeTool.ValueAddUnit(item.Value.Wage);
                t.Find("ageT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("ageDesc")) + item.Value.Age;
                t.Find("abilityT").GetComponent<Text>().text =LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("AbilityDesc")) + item.Value.Point;

                // A Skill of 0 or less has no TeacherSkill1s entry looked up and shows NothingDesc
                // instead.
                if (item.Value.Skill > 0) {
                    t.Find("beGoodAtT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + ConfManager.Instance.TeacherSkill1s[item.Value.Skill].name;
                } else {
                    t.Find("beGoodAtT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("NothingDesc"));
                }

                t.Find("yxT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("HeadhuntingFeeDesc")) + DescribeTool.ValueAddUnit(item.Value.Wage * (-ndata.cost));
                // Binds the button to the NPC's key in Npcs.Datas, which NPCRecruitBack later
                // reads from btn.nData.
                t.Find("Button").GetComponent<itemBtn>().InitBtn(NPCRecruitYes, item.Key);
                nindex++;

            }
        
    }

	/// <summary>
	/// 猎头确认界面
	/// </summary>
	/// <param name="btn"></param>
    public void NPCRecruitYes(itemBtn btn)
    {
        // Nothing is recruited yet; the two-button dialog carries the NPC key to NPCRecruitBack as
        // its confirm action.
        var dicKey = (int)btn.nData;
		TipsPanel.nInstace.ShowTwoPanel(
			LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("Error4Desc")), NPCRecruitBack, dicKey);
	}

	/// <summary>
	/// 猎头结果界面显示   列表移除老师 
	/// </summary>
	/// <param name="btn"></param>
    public void NPCRecruitBack(itemBtn btn)
    {
        // RecruitNpc does the hire; on success RecruitNpcClick redraws the list from Npcs.Datas
        // and keeps recruitNPCPanel active.
        var dicKey = (int)btn.nData;
        var nResult = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).RecruitMgr.RecruitNpc(dicKey);
        if (nResult == ConfigType.ErrorCode.正确) {
            //签订成功，刷新当前界面
            RecruitNpcClick(null);
        } else {
            ConfigType.ShowErorrCode(nResult);
        }

    }
	/// <summary>
	/// 关闭
	/// </summary>
    public void CloseRecruitNpc()
    {
        recruitNPCPanel.SetActive(false);
    }

    public void CloseRecruitTip()
    {

        // Hides the TipPanel child under zpPanel; this is a different object from the
        // recruitTipPanel field that RecruitYes closes.
        zpPanel.transform.Find("TipPanel").gameObject.SetActive(false);
    }
	/// <summary>
	/// 显示 升级
	/// </summary>
    public void LevelBtnClick()
    {
        // Appending "colg" keeps Awake from starting guide 4 again on later openings.
        if (!StageManager.Instance.School.Aguide.Exist("colg"))
        {
            StageManager.Instance.School.Aguide.Append("colg");
        }
        var title = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("GradeDesc"));
        var body = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("GradeBodyDesc2"));
        var nCollegeData = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        // Checks the conditions for the next level; with no CollegeConds entry for it, the body
        // becomes maxLevelDesc.
        var nLevel = nCollegeData.Attr.Level.Value + 1;
        if (ConfManager.Instance.CollegeConds.ContainsKey(nLevel)) {
            var nConds = ConfManager.Instance.CollegeConds[nLevel];
            body = "<color=#E09749>" + body + ConfManager.Instance.CollegeLevels[nLevel].name + "</color>";
            body += "\n";
            int nIndex = 1;
            // Conditions are numbered from 1, and any whose CondValue is below lmt_value is
            // wrapped in a second rich-text color tag; with lmt_value 100, a value of 80 is
            // wrapped and 100 is not.
            foreach (var item in nConds) {
                string nText = nIndex + ":" + item.Value.desc + "\n";
                if (nCollegeData.CondValue(item.Value) < item.Value.lmt_value) {
                    nText = "<color=#F12D2D>" + nText + "</color>";
                }
                body += nText;
                nIndex++;
            }
        }else {
            body = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("maxLevelDesc"));
        }
        TipsPanel.nInstace.ShowOnePanel(title, body, null, null);
    }
    
    public void UpdateZP()
    {
        // The free refresh runs immediately, and the labels then switch to the pair InitUI shows
        // when no free refresh is left, without calling CanRefresh again.
        if (StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).RecruitMgr.CanRefresh())
        {//免费刷新
            YesBackUpdate(false);
            recruitNPCPanel.transform.Find("sxBtn/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("updateDesc2"));
            recruitNPCPanel.transform.Find("sxBtn/desc").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc21"));
        }
        else
        {
            // Each attempt to use the ad path records a "clickAD1" stat before reward availability
            // is checked.
            CallUmeng.Instance.AppendStat("clickAD1", 1);
            // With no reward available, an adsDesc1 toast appears and no refresh happens.
            if (!AdsControl.Instance.CanReward()) {
                PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("adsDesc1")));
                return;
            }
            AdsControl.Instance.ShowReward(OnAdsCallback);

        }

    }
    /// <summary>
    /// The ads flag tells DoRefresh whether the refresh came from a rewarded ad or from the free
    /// one, and the list is redrawn afterwards.
    /// </summary>
    public void YesBackUpdate(bool ads)
    {
        StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).RecruitMgr.DoRefresh(ads);
        RecruitNpcClick(null);
    }
    private void OnAdsCallback(string name, AdvertType type)
    {
        // Only a Reward result refreshes the list, with ads=true, and records "showAD1"; any other
        // type shows adsDesc2 and records "closeAD1".
        if (type == AdvertType.Reward)
        {
            YesBackUpdate(true);
            CallUmeng.Instance.AppendStat("showAD1", 1);

        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("adsDesc2")));
            CallUmeng.Instance.AppendStat("closeAD1", 1);
        }
    }
    #endregion

    #region 积分历史界面
    //显示积分界面
    public void ShowScorePanel()
    {
        // The score panel is activated before its InitUI, the reverse of the order KYClick and
        // JSClick use.
        nScorePanel.gameObject.SetActive(true);
        nScorePanel.InitUI(dicSchoolID);
    }
    //学校发展里程碑
    public void HistoryPanel()
    {
        // The history panel is likewise activated first and then given this college's id through
        // InitData.
        nHistoryPanel.gameObject.SetActive(true);
        nHistoryPanel.InitData(dicSchoolID);
    }
    #endregion
}
