/*
 * Shows a school's achievements in three tabbed lists and lets the player act on single patents.
 * InitUI records the school ID and tab, switches to that tab, then rebuilds all three lists from
 * ConfManager tables and the college data returned by CollegeMgr.GetData. Each patent row passes a
 * PatentBack to ZLXQClick, which fills the detail panel. Detail rows pass a PatentBack that also
 * holds the project ID to DonationClick or GrantClick, which ask for confirmation. The confirm
 * callbacks apply the change, then call InitUI with the stored dicSchoolID and dicType and reopen
 * the detail view, so both views show the new counts and statuses.
 */
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using UnityEngine;
using SchoolMaster;


public class AchievementPanel : FormControl
{
    /// <summary>
    /// InitUI takes one of these values to pick the starting tab. A value outside these three
    /// switches no tab, but all three lists are still rebuilt.
    /// </summary>
    public enum AchievenmentType
    {
        论文 = 1,
        专利 = 2,
        奖项 = 3,
    }

    public GameObject wzPanel;
    public GameObject zlPanel;
    public GameObject jxPanel;


    /// <summary>
    /// Detail panel that ZLXQClick shows and ClosePatentPanel hides. Its rows live under
    /// patentParent, whose first child is cloned as the row template.
    /// </summary>
    public GameObject patentPanel;
    public Transform patentParent;


    /// <summary>
    /// Saved so DonationBack and GrantBack can rebuild the lists for the same school and tab. The
    /// three tab handlers also overwrite dicType when the player switches tabs.
    /// </summary>
    int dicSchoolID;
    AchievenmentType dicType;
    public void InitUI(int nSchoolID, AchievenmentType nType)
    {
        dicType = nType;
        dicSchoolID = nSchoolID;
        // The tab is selected first. The lists below are rebuilt for all three tabs, whichever one
        // is visible.
        if (nType == AchievenmentType.论文)
        {
            WZClick();
        }
        else if (nType == AchievenmentType.专利)
        {
            ZLClick();
        }
        else if (nType == AchievenmentType.奖项)
        {
            JXClick();
        }

        // nSchoolID is used here as the college ID, and further down as the key into AwardsItem2s.
        var col = StageManager.Instance.School.CollegeMgr.GetData(nSchoolID);
        //论文
        var index = 0;
        var datas = ConfManager.Instance.ArticleLevels;

        // Row pooling, used by every list here: all existing rows are hidden, rows are reused by
        // position, and the first child is cloned when the data has more entries than there are
        // rows. The content therefore needs at least one child as a template. Rows left over from
        // a longer earlier list stay hidden. For example, 3 children and 5 levels reuse rows 0–2
        // and clone two more.
        var content = this.wzPanel.transform.Find("Viewport/Content");
        for (var i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int, ArticleLevel> item in datas)
        {
            Transform row = null;
            if (index < content.childCount)
                row = content.GetChild(index);
            else
            {
                // SetParent keeps the clone's world transform by default, so its local scale is
                // reset to 1 afterwards.
                row = GameObject.Instantiate(content.GetChild(0).gameObject).transform;
                row.SetParent(content);
                row.localScale = new Vector3(1f, 1f, 1f);
            }
            row.gameObject.SetActive(true);

            row.Find("LevelT").GetComponent<UnityEngine.UI.Text>().text = item.Value.name;
            // A level with no entry for this college shows 0, so every configured article level
            // gets a row.
            if (col.Article.Datas.ContainsKey(item.Key))
                row.Find("NumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NumberDesc")) + col.Article.Datas[item.Key].ToString();
            else
                row.Find("NumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NumberDesc")) + 0.ToString();

            index++;
        }

        // Unlike the article list, these rows come from the college's own patent data, so only
        // levels present in PatentMgr.Datas appear. Each of those keys must also exist in
        // ConfManager.Instance.PatentLevels.
        var datas1 = col.PatentMgr.Datas;
        var index1 = 0;
        var content1 = this.zlPanel.transform.Find("Viewport/Content");
        for (var i = 0; i < content1.childCount; i++)
        {
            content1.GetChild(i).gameObject.SetActive(false);
        }
        foreach (var item in datas1)
        {
            Transform row = null;
            if (index1 < content1.childCount)
            {
                row = content1.GetChild(index1);
            }
            else
            {
                row = GameObject.Instantiate(content1.GetChild(0).gameObject).transform;
                row.SetParent(content1);
                row.localScale = new Vector3(1f, 1f, 1f);
            }
            row.gameObject.SetActive(true);

            row.Find("LevelT").GetComponent<UnityEngine.UI.Text>().text = ConfManager.Instance.PatentLevels[item.Key].name;
            row.Find("NumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NumberDesc")) + item.Value.Count.ToString();
            row.Find("PriceT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ReapDesc1")) + item.Value.Money.ToString();
            row.Find("handleT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc2")) + item.Value.Ncount().ToString();
            row.Find("grantT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc1")) + item.Value.Ecount().ToString();

            // The button carries the level and the college so ZLXQClick can look the level up
            // again. projectID keeps its default here because the detail view lists every project
            // of the level.
            var backinfo = new PatentBack();
            backinfo.nLevel = item.Key;
            backinfo.collegeID = nSchoolID;
            row.Find("Button").GetComponent<itemBtn>().InitBtn(ZLXQClick, backinfo);

            index1++;
        }

        //奖项
        var index2 = 0;
        // Award rows come from the configuration for this school ID. Each item key is looked up in
        // AwardsItem1s to find the level whose name is shown.
        var datas2 = ConfManager.Instance.AwardsItem2s[nSchoolID];
        var content2 = this.jxPanel.transform.Find("Viewport/Content");

        for (var i = 0; i < content2.childCount; i++)
        {
            content2.GetChild(i).gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int, AwardsItem> item in datas2)
        {
            Transform row = null;
            if (index2 < content2.childCount)
            {
                row = content2.GetChild(index2);
            }
            else
            {
                row = GameObject.Instantiate(content2.GetChild(0).gameObject).transform;
                row.SetParent(content2);
                row.localScale = new Vector3(1f, 1f, 1f);
            }
            row.gameObject.SetActive(true);
            row.Find("NameT").GetComponent<UnityEngine.UI.Text>().text = item.Value.name;
            var level = ConfManager.Instance.AwardsItem1s[item.Key].level;
            row.Find("LevelT").GetComponent<UnityEngine.UI.Text>().text = ConfManager.Instance.AwardsLevels[level].name;
            // Awards this college has not received show 0.
            if (col.Awards.Datas.ContainsKey(item.Key))
                row.Find("NumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NumberDesc")) + col.Awards.Datas[item.Key].ToString();
            else
                row.Find("NumberT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NumberDesc")) + 0.ToString();

            index2++;
        }
    }


    /// <summary>
    /// Opens the detail panel for one patent level and lists each entry of that level's Oprts. The
    /// key is a project ID and the value is a PatentStat status. Only collegeID and nLevel are read
    /// from the button data, which is why DonationBack and GrantBack can call this with the
    /// item-level PatentBack. The date comes from the Times entry under the same project ID,
    /// unpacked by CommonTool.IntToTime.
    /// </summary>
    public void ZLXQClick(itemBtn btn)
    {
        var nBack = (PatentBack)btn.nData;
        UIAnima.ShowPanelAnima(this.patentPanel.transform, null);
        for (int i = 0; i < patentParent.childCount; i++)
        {
            patentParent.GetChild(i).gameObject.SetActive(false);
        }


        //添加
        var data = StageManager.Instance.School.CollegeMgr.GetData(nBack.collegeID).PatentMgr.Datas[nBack.nLevel];
        var nInfo = data.Oprts;
        var index = 0;

        foreach (var item in nInfo)
        {
            Transform row = null;
            if (index < patentParent.childCount)
            {
                row = patentParent.GetChild(index);
            }
            else
            {
                row = GameObject.Instantiate(patentParent.GetChild(0).gameObject).transform;
                row.SetParent(patentParent);
                row.localScale = new Vector3(1f, 1f, 1f);
                // Cloned detail rows also get their local position zeroed, unlike the list rows.
                row.localPosition = Vector3.zero;
            }
            row.gameObject.SetActive(true);

            var iteminfo = ConfManager.Instance.ProjectItem1s[item.Key];
            row.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = iteminfo.name;
            int year = 0, month = 0, day = 0;
            CommonTool.IntToTime(data.Times[item.Key], out year, out month, out day);
            row.Find("timeT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc5")) + string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc")), year, month, day);

            // Only a project in the None status gets the donate and grant buttons. Any other
            // status hides them. A value matching no case also leaves typeT showing whatever text
            // the reused row had before.
            var isBMA = false;

            switch (item.Value)
            {
                case (int)SchoolMaster.Data.PatentStat.None:
                    row.Find("typeT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TypeDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc6"));
                    isBMA = true;
                    break;
                case (int)SchoolMaster.Data.PatentStat.Donate:
                    row.Find("typeT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TypeDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc7"));
                    break;
                case (int)SchoolMaster.Data.PatentStat.Empower:
                    row.Find("typeT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TypeDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc8"));
                    break;
                case (int)SchoolMaster.Data.PatentStat.Expiry:
                    row.Find("typeT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TypeDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc9"));
                    break;
            }
            if (isBMA)
            {
                row.Find("patentBtn").gameObject.SetActive(true);
                row.Find("grantBtn").gameObject.SetActive(true);
                // A new PatentBack is made per row so each button carries its own project ID,
                // which Donate and Empower need.
                var itemBack = new PatentBack();
                itemBack.collegeID = nBack.collegeID;
                itemBack.nLevel = nBack.nLevel;
                itemBack.projectID = item.Key;
                row.Find("patentBtn").GetComponent<itemBtn>().InitBtn(DonationClick, itemBack);
                row.Find("grantBtn").GetComponent<itemBtn>().InitBtn(GrantClick, itemBack);
            }
            else
            {
                row.Find("patentBtn").gameObject.SetActive(false);
                row.Find("grantBtn").gameObject.SetActive(false);
            }
            index++;

        }

    }



    public void ClosePatentPanel()
    {
        UIAnima.HidePanelAnima(this.patentPanel.transform);
    }

    //捐赠
    public void DonationClick(itemBtn nBtn)
    {
        // Shows a two-button confirmation whose message is filled with the level's donate_repute
        // and donate_cfeel. If the player confirms, DonationBack runs with the same PatentBack.
        var back = (PatentBack)nBtn.nData;
        var info = ConfManager.Instance.PatentLevels[back.nLevel];
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), string.Format(LanguageTool.Get((ConfManager.Instance.GetShowDesc("grantDesc3"))), info.donate_repute, info.donate_cfeel), DonationBack, back);
    }
    void DonationBack(itemBtn nBtn)
    {
        var back = (PatentBack)nBtn.nData;

        // Donate's boolean result picks the Result3Desc or Result4Desc message.
        if (StageManager.Instance.School.CollegeMgr.GetData(back.collegeID).PatentMgr.Datas[back.nLevel].Donate(back.projectID))
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result4Desc")));
        }


        // InitUI runs first to refresh the patent counts and reselect the saved tab. ZLXQClick
        // then rebuilds the detail rows so the project's new status and button visibility are
        // shown.
        this.InitUI(dicSchoolID, dicType);
        ZLXQClick(nBtn);
    }

    //授权
    public void GrantClick(itemBtn nBtn)
    {
        // Same flow as DonationClick, but the message shows the level's empower_fee formatted by
        // ValueAddUnit, and confirming runs GrantBack, which calls Empower.
        var back = (PatentBack)nBtn.nData;
        var info = ConfManager.Instance.PatentLevels[back.nLevel];
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("grantDesc4")), DescribeTool.ValueAddUnit(info.empower_fee)), GrantBack, back);

    }
    void GrantBack(itemBtn nBtn)
    {
        var back = (PatentBack)nBtn.nData;

        if (StageManager.Instance.School.CollegeMgr.GetData(back.collegeID).PatentMgr.Datas[back.nLevel].Empower(back.projectID))
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
        }else
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result4Desc")));
        }

        this.InitUI(dicSchoolID, dicType);
        ZLXQClick(nBtn);
    }




    /// <summary>
    /// Tab switch: the current tab's button is made non-interactable, and the other two are
    /// enabled. The tab is kept for the rebuild after a patent action.
    /// </summary>
    public void WZClick()
    {
        dicType = AchievenmentType.论文;
        this.wzPanel.SetActive(true);
        zlPanel.SetActive(false);
        jxPanel.SetActive(false);
        this.transform.Find("wzBtn").GetComponent<UnityEngine.UI.Button>().interactable = false;
        this.transform.Find("zlBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        this.transform.Find("jxBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
    }

    public void ZLClick()
    {
        dicType = AchievenmentType.专利;
        this.wzPanel.SetActive(false);
        zlPanel.SetActive(true);
        jxPanel.SetActive(false);
        this.transform.Find("wzBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        this.transform.Find("zlBtn").GetComponent<UnityEngine.UI.Button>().interactable = false;
        this.transform.Find("jxBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
    }

    public void JXClick()
    {
        dicType = AchievenmentType.奖项;
        this.wzPanel.SetActive(false);
        zlPanel.SetActive(false);
        jxPanel.SetActive(true);
        this.transform.Find("wzBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        this.transform.Find("zlBtn").GetComponent<UnityEngine.UI.Button>().interactable = true;
        this.transform.Find("jxBtn").GetComponent<UnityEngine.UI.Button>().interactable = false;
    }
}

/// <summary>
/// Callback payload read back from itemBtn.nData by every click handler in AchievementPanel. Only
/// the detail rows set projectID.
/// </summary>
public class PatentBack
{
    public int collegeID;
    public int nLevel;
    public int projectID;
}
