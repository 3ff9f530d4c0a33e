/*
 * Builds and runs a research-project panel for one college, showing three lists: not-started
 * projects from the ProjectMgr's GetNStart, projects that are Going or Pause, and projects that
 * are Over. InitUI fills each list by reusing or cloning row templates, and the three tab methods
 * switch which list is visible. Row buttons open a shared popup through ShowTip, which lists the
 * free teachers sorted by Ability for that project. Picking a teacher stores the teacher in xzID
 * and rebuilds the popup with that teacher in the leader slot. TipYesClick then starts,
 * self-starts or resumes the project, depending on the action code stored on the confirm button,
 * and refreshes the lists on success. InitUI must run before any popup action, because every later
 * ProjectMgr lookup uses the dicSchoolID it stores.
 */
using SchoolMaster.Conf;
using SchoolMaster.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

/// <summary>
/// 科研申报界面
/// </summary>
public class ResearchPanel : FormControl
{
    public Transform Scroll_wwc;
    public Transform wwcParent;
    public Transform Scroll_yks;
    public Transform yksParent;
    public Transform Scroll_ywc;
    public Transform ywcsParent;
    public Transform tipPanel;
    /// <summary>
    /// Ident of the teacher chosen as leader in the popup, where 0 means nobody is chosen yet.
    /// Every popup opener resets it to 0, and TipYesClick refuses to proceed while it is still 0.
    /// </summary>
    int xzID;
    /// <summary>
    /// Set only by InitUI and read by every later lookup of this college's ProjectMgr, so it must
    /// be set before any button handler runs.
    /// </summary>
    int dicSchoolID;

    void Awake()
    {
        // The panel opens on the not-started tab.
        WKSClick();
        // The popup's static hint text is set once here and is never rewritten later.
        tipPanel.Find("bg/smT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc22"));
    }
    public void InitUI(int nSchoolID)
    {
        dicSchoolID = nSchoolID;

        ProjectMgr mgr = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).ProjectMgr;
        Dictionary<int, ProjectData> dic = mgr.Datas;

        // Every pooled row is hidden first, so rows left over from a longer previous list do not
        // stay visible; the loops below re-enable only as many rows as the new data needs.
        for (int i = 0; i < wwcParent.childCount; i++)
        {
            wwcParent.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < yksParent.childCount; i++)
        {
            yksParent.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < ywcsParent.childCount; i++)
        {
            ywcsParent.GetChild(i).gameObject.SetActive(false);
        }
        List<ProjectItem> list = mgr.GetNStart();
        for (int i = 0; i < list.Count; i++)
        {
            Transform child = null;
            ProjectItem item = list[i];
            if (i < wwcParent.childCount)
            {
                child = wwcParent.GetChild(i);
            }
            else
            {
                // Once the list outgrows the pooled rows, the first child is cloned as the
                // template, so each parent must always keep at least one child, even a hidden one.
                // The scale is reset because SetParent keeps world scale by default, which can
                // leave an odd local scale.
                child = GameObject.Instantiate(wwcParent.GetChild(0).gameObject).transform;
                child.SetParent(wwcParent);
                child.localScale = new Vector3(1, 1, 1);
            }
            child.gameObject.SetActive(true);
            child.Find("nameT").GetComponent<Text>().text = item.name;
            child.Find("fundsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("FundDesc")) + DescribeTool.ValueAddUnit(item.fund);
            string difficulty = ConfManager.Instance.ProjectLevels[item.level].name;
            child.Find("difficultyT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("DifficultyDesc")) + difficulty;
            child.Find("descT").GetComponent<Text>().text = ConfManager.Instance.ProjectKind1s[item.kind].name;
            // Both buttons carry item.id, which SBClick and JFClick later use as the key into
            // ProjectItem1s.
            child.Find("sbBtn").GetComponent<itemBtn>().InitBtn(SBClick, item.id);
            child.Find("jfBtn").GetComponent<itemBtn>().InitBtn(JFClick, item.id);
        }
        // yksID counts only the rows actually used, since only Going and Pause entries get a row;
        // rows follow the dictionary's enumeration order.
        int yksID = 0;
        foreach (KeyValuePair<int, ProjectData> item in dic)
        {
            if (item.Value.State == ProjectState.Going || item.Value.State == ProjectState.Pause)
            {
                Transform child = null;
                if (yksID < yksParent.childCount)
                {
                    child = yksParent.GetChild(yksID);
                }
                else
                {
                    child = GameObject.Instantiate(yksParent.GetChild(0).gameObject).transform;
                    child.SetParent(yksParent);
                    child.localScale = new Vector3(1, 1, 1);
                }
                child.gameObject.SetActive(true);
                // The row text comes from the config entry keyed by the project's Ident, not from
                // the runtime data.
                ProjectItem item1 = ConfManager.Instance.ProjectItem1s[item.Value.Ident];
                child.Find("nameT").GetComponent<Text>().text = item1.name;
                // The (int) cast drops any fractional progress, so the value shows as a whole
                // percent.
                child.Find("jdT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("progressDesc1")) + ((int)item.Value.Progress).ToString() + "%";
                // A project with no MasterNpc shows the NullDesc text in place of a name.
                if (item.Value.MasterNpc == null)
                {
                    child.Find("responsiT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("Person1Desc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("NullDesc"));
                }
                else
                {
                    child.Find("responsiT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("Person1Desc")) + item.Value.MasterNpc.Name;
                }
                // This shows the project's Rest value, not the config fund that the not-started
                // rows show.
                child.Find("fundsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("FundDesc")) + DescribeTool.ValueAddUnit(item.Value.Rest);
                string difficulty = ConfManager.Instance.ProjectLevels[item1.level].name;
                child.Find("difficultyT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("DifficultyDesc")) + difficulty;
                child.Find("descT").GetComponent<Text>().text = item1.desc;
                // The same zzBtn serves two actions: Going binds ZZClick with the SuspensionDesc
                // label, and Pause binds JXClick with the ContiDesc label. Pooled rows are rebound
                // on every refresh, so the handler always matches the project's current state.
                if (item.Value.State == ProjectState.Going)
                {
                    child.Find("zzBtn").GetComponent<itemBtn>().InitBtn(ZZClick, item.Value.Ident);
                    child.Find("zzBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("SuspensionDesc"));
                }
                else if (item.Value.State == ProjectState.Pause)
                {
                    child.Find("zzBtn").GetComponent<itemBtn>().InitBtn(JXClick, item.Value.Ident);
                    child.Find("zzBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ContiDesc"));
                }

                yksID++;
            }
        }
        // A second pass over the same dictionary collects only Over projects, using its own row
        // counter.
        int ywcID = 0;
        foreach (KeyValuePair<int, ProjectData> item in dic)
        {
            if (item.Value.State == ProjectState.Over)
            {
                Transform child = null;
                if (ywcID < ywcsParent.childCount)
                {
                    child = ywcsParent.GetChild(ywcID);
                }
                else
                {
                    child = GameObject.Instantiate(ywcsParent.GetChild(0).gameObject).transform;
                    child.SetParent(ywcsParent);
                    child.localScale = new Vector3(1, 1, 1);
                }
                child.gameObject.SetActive(true);
                ProjectItem item1 = ConfManager.Instance.ProjectItem1s[item.Value.Ident];
                child.Find("nameT").GetComponent<Text>().text = item1.name;
                string difficulty = ConfManager.Instance.ProjectLevels[item1.level].name;
                child.Find("difficultyT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("DifficultyDesc")) + difficulty;
                child.Find("descT").GetComponent<Text>().text = item1.desc;
                ywcID++;
            }
        }
    }
    /// <summary>
    /// 点击未开始项目页
    /// </summary>
    public void WKSClick()
    {
        // The tabs are mutually exclusive: one scroll view is shown, and its own tab button is
        // made non-interactable while the other two are enabled.
        Scroll_wwc.gameObject.SetActive(true);
        Scroll_yks.gameObject.SetActive(false);
        Scroll_ywc.gameObject.SetActive(false);
        transform.Find("wksBtn").GetComponent<Button>().interactable = false;
        transform.Find("yksBtn").GetComponent<Button>().interactable = true;
        transform.Find("ywcBtn").GetComponent<Button>().interactable = true;
    }
    /// <summary>
    /// 点击进行中项目
    /// </summary>
    public void YKSClick()
    {
        Scroll_wwc.gameObject.SetActive(false);
        Scroll_yks.gameObject.SetActive(true);
        Scroll_ywc.gameObject.SetActive(false);
        transform.Find("wksBtn").GetComponent<Button>().interactable = true;
        transform.Find("yksBtn").GetComponent<Button>().interactable = false;
        transform.Find("ywcBtn").GetComponent<Button>().interactable = true;
    }
    /// <summary>
    /// 点击已完成项目
    /// </summary>
    public void YWCClick()
    {
        Scroll_wwc.gameObject.SetActive(false);
        Scroll_yks.gameObject.SetActive(false);
        Scroll_ywc.gameObject.SetActive(true);
        transform.Find("wksBtn").GetComponent<Button>().interactable = true;
        transform.Find("yksBtn").GetComponent<Button>().interactable = true;
        transform.Find("ywcBtn").GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// 申报项目点击
    /// </summary>
    /// <param name="btn"></param>
    public void SBClick(itemBtn btn)
    {
        // nData holds the boxed int id that InitUI bound, and the cast unboxes it.
        int id = (int)btn.nData;
        ProjectItem item = ConfManager.Instance.ProjectItem1s[id];
        tipPanel.gameObject.SetActive(true);
        // Resetting xzID keeps a leader chosen in an earlier popup from carrying over into this
        // one.
        xzID = 0;
        ShowTip(item, clickTipType.申报, id);
        // descT is written after ShowTip; JXClick never writes it, so a resume popup keeps
        // whatever text an earlier popup left there.
        tipPanel.Find("descT").GetComponent<Text>().text = DescribeTool.GetShowDesc("TipsDesc17");
    }
    /// <summary>
    /// 自研项目点击
    /// </summary>
    /// <param name="btn"></param>
    public void JFClick(itemBtn btn)
    {
        int id = (int)btn.nData;
        ProjectItem item = ConfManager.Instance.ProjectItem1s[id];
        tipPanel.gameObject.SetActive(true);
        xzID = 0;
        ShowTip(item, clickTipType.自研, id);
        // Same flow as SBClick, but with action code 自研 and different hint text.
        tipPanel.Find("descT").GetComponent<Text>().text = DescribeTool.GetShowDesc("TipsDesc18");
    }
    /// <summary>
    /// 进行中项目暂停点击
    /// </summary>
    /// <param name="btn"></param>
    public void ZZClick(itemBtn btn)
    {
        int id = (int)btn.nData;
        // Pausing takes effect at once with ProjectPause.Active and opens no popup; the lists are
        // then rebuilt so this row switches to its resume button.
        StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).ProjectMgr.GetData(id).Pause(ProjectPause.Active);
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
        TipCloseClick();
        InitUI(dicSchoolID);
    }
    /// <summary>
    /// 继续项目
    /// </summary>
    /// <param name="btn"></param>
    public void JXClick(itemBtn btn)
    {
        int id = (int)btn.nData;
        tipPanel.gameObject.SetActive(true);
        ProjectItem item = ConfManager.Instance.ProjectItem1s[id];
        tipPanel.gameObject.SetActive(true);
        xzID = 0;
        // ShowTip with 继续 shows the project's current NeedMoney() rather than the config fund.
        ShowTip(item, clickTipType.继续, id);
    }
    /// <summary>
    /// 弹出任务发布框
    /// </summary>
    private void ShowTip(ProjectItem nProjectItem, clickTipType nClick, int projectID)
    {
        tipPanel.Find("title").GetComponent<Text>().text = nProjectItem.name;
        ProjectMgr mgr = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).ProjectMgr;
        // Resuming a project shows the running project's NeedMoney(); applying or self-starting
        // shows the config fund of the item.
        if (nClick == clickTipType.继续)
        {
            tipPanel.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NeedDesc")) + DescribeTool.ValueAddUnit(mgr.GetData(projectID).NeedMoney());
        }
        else
        {
            tipPanel.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NeedDesc")) + DescribeTool.ValueAddUnit(nProjectItem.fund);
        }
        Transform fzr = tipPanel.Find("fzrPanel");
        // Only teachers returned by GetFreeNpcs can be picked as leader.
        List<TeacherNpc> listnpc = mgr.Colg.TeacherMgr.GetFreeNpcs();
        //根据研究系数排序
        listnpc.Sort((TeacherNpc npc1, TeacherNpc npc2) =>
        {
            // The comparator sorts by Ability for this project, highest first: a higher value
            // returns -1, a lower one 1, and equal values 0. For abilities 3, 7 and 5 the order
            // becomes 7, 5, 3. List.Sort is not stable, so teachers with equal ability may come
            // out in any order.
            if (npc1.Ability(projectID) > npc2.Ability(projectID))
            {
                return -1;
            }
            return npc1.Ability(projectID) < npc2.Ability(projectID) ? 1 : 0;
        });
        // With no leader chosen, the slot shows placeholder text; otherwise the loop below fills
        // it when it reaches the chosen teacher's Ident.
        if (xzID == 0)
        {
            fzr.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PersonInCharge"));
            fzr.Find("abilityT").GetComponent<Text>().text = "";
            fzr.Find("ageT").GetComponent<Text>().text = "";
            fzr.Find("beGoodT").GetComponent<Text>().text = "";
        }

        int index = 0;
        Transform content = tipPanel.Find("Scroll/Viewport/Content");
        // All pooled teacher rows are hidden before being refilled, for the same reason as in
        // InitUI.
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
        foreach (TeacherNpc npc in listnpc)
        {
            // The chosen teacher goes into the fzr slot instead of the list, so the list shows
            // every other free teacher, and index counts only the listed rows.
            if (npc.Ident != xzID)
            {
                Transform child = null;
                if (index < content.childCount)
                {
                    child = content.GetChild(index);
                }
                else
                {
                    child = GameObject.Instantiate(content.GetChild(0).gameObject).transform;
                    child.SetParent(content);
                    child.localScale = new Vector3(1, 1, 1);
                }
                child.gameObject.SetActive(true);
                child.Find("nameT").GetComponent<Text>().text = npc.Name;
                child.Find("abilityT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AbilityDesc")) + npc.Point.ToString();
                child.Find("ageT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ageDesc")) + npc.Age.ToString();
                // A Skill of 0 or below shows the NothingDesc text instead of indexing
                // TeacherSkill1s.
                if (npc.Skill > 0)
                {
                    child.Find("beGoodT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + ConfManager.Instance.TeacherSkill1s[npc.Skill].name;
                }
                else
                {
                    child.Find("beGoodT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("NothingDesc"));
                }
                // Each row button carries the item, the action, projectID and the teacher's Ident,
                // in that order; XZClick reads them back by those positions, so the order must not
                // change.
                List<object> data = new List<object>();
                data.Add(nProjectItem);
                data.Add(nClick);
                data.Add(projectID);
                data.Add(npc.Ident);
                child.Find("Button").GetComponent<itemBtn>().InitBtn(XZClick, data);
                index++;
            }
            else
            {
                fzr.Find("nameT").GetComponent<Text>().text = npc.Name;
                fzr.Find("abilityT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AbilityDesc")) + npc.Point.ToString();
                fzr.Find("ageT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ageDesc")) + npc.Age.ToString();
                if (npc.Skill > 0)
                {
                    fzr.Find("beGoodT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + ConfManager.Instance.TeacherSkill1s[npc.Skill].name;
                }
                else
                {
                    fzr.Find("beGoodT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("NothingDesc"));
                }
            }
        }
        // tipText appears when no row was listed, for example when there are no free teachers, or
        // when the only free teacher is already in the leader slot.
        if (index < 1)
        {
            tipPanel.Find("tipText").gameObject.SetActive(true);
        }
        else
        {
            tipPanel.Find("tipText").gameObject.SetActive(false);
        }
        // The confirm button gets the action as an int plus projectID; TipYesClick compares the
        // first entry against the literals 1, 2 and 3.
        List<int> datas = new List<int>();
        datas.Add((int)nClick);
        datas.Add(projectID);
        tipPanel.Find("YesBtn").GetComponent<itemBtn>().InitBtn(TipYesClick, datas);

    }
    /// <summary>
    /// 点击选择任务负责人
    /// </summary>
    /// <param name="btn"></param>
    public void XZClick(itemBtn btn)
    {
        List<object> datas = (List<object>)btn.nData;
        // xzID is set before ShowTip runs, because ShowTip reads it to decide which teacher goes
        // in the leader slot.
        xzID = (int)datas[3];
        // ShowTip rebuilds the whole popup, so the newly chosen teacher leaves the list and
        // appears in the leader slot, and any earlier leader goes back into the list.
        ShowTip((ProjectItem)datas[0], (clickTipType)datas[1], (int)datas[2]);
    }
    /// <summary>
    /// 确认任务发布
    /// </summary>
    /// <param name="btn"></param>
    public void TipYesClick(itemBtn btn)
    {
        // Confirming without a chosen leader only shows a hint and leaves the popup open.
        if (xzID == 0)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tip1Desc")));
            return;
        }
        List<int> datas = (List<int>)btn.nData;
        ProjectMgr mgr = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).ProjectMgr;
        int state = datas[0];
        int projectID = datas[1];
        if (state == 1)
        {
            // For an application, the amount from GetApply is passed to Start, and the success
            // message depends on whether that amount is above 0.
            long needMoney = mgr.GetApply(projectID);
            ConfigType.ErrorCode iResult = mgr.Start(projectID, xzID, needMoney);
            if (iResult == ConfigType.ErrorCode.正确)
            {
                if (needMoney > 0)
                {
                    TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(ConfManager.Instance.GetShowDesc("DeclarationTipDesc")) + DescribeTool.ValueAddUnit(needMoney), null, null);
                }
                else
                {
                    TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(ConfManager.Instance.GetShowDesc("DeclarationTip1Desc")), null, null);
                }
                TipCloseClick();
                InitUI(dicSchoolID);
            }
            else
            {
                // On failure the popup stays open, so the player can pick another leader or
                // cancel.
                ConfigType.ShowErorrCode(iResult);
            }
        }
        else if (state == 2)
        {
            // Self-started projects pass 0 as the money to Start.
            ConfigType.ErrorCode iResult = mgr.Start(projectID, xzID, 0);
            if (iResult == ConfigType.ErrorCode.正确)
            {
                PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
                TipCloseClick();
                InitUI(dicSchoolID);
            }
            else
            {
                ConfigType.ShowErorrCode(iResult);
            }
        }
        else if (state == 3)
        {
            // Resuming calls Conti on the existing project with the chosen leader instead of
            // calling Start.
            ConfigType.ErrorCode iResult = mgr.GetData(projectID).Conti(xzID);
            if (iResult == ConfigType.ErrorCode.正确)
            {
                PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
                TipCloseClick();
                InitUI(dicSchoolID);
            }
            else
            {
                ConfigType.ShowErorrCode(iResult);
            }
        }
    }
    /// <summary>
    /// 关闭弹窗
    /// </summary>
    public void TipCloseClick()
    {
        // Only hides the popup; xzID keeps its value until the next opener resets it.
        tipPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// These values travel as ints through the confirm button and are matched against the literal
    /// numbers in TipYesClick, so renumbering them means changing both places.
    /// </summary>
    enum clickTipType
    {
        申报 = 1,
        自研 = 2,
        继续 = 3
    }
}
