/*
 * Drives a three-tab management window whose tab contents are filled from ConfManager
 * configuration and the current StageManager school state. Each tab fills a scroll list the same
 * way: it reuses existing child rows by index and clones child 0 as a template when it needs more
 * rows. Row buttons are bound with InitBtn(callback, payload), so each callback reads its ids back
 * from the clicked button's nData. PolicyClick and CooperationClick carry two ids where one is not
 * enough. Every action changes a school manager first and then rebuilds the affected lists, so the
 * screen matches the new state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using DG.Tweening;
using SchoolMaster;

/// <summary>
/// Each public handler is either wired to a scene button or passed to InitBtn, in which case it
/// receives the clicked button and reads its payload from nData.
/// </summary>
public class AdminPanel : FormControl
{

    /// <summary>
    /// zcPanel, hqPanel and hzPanel are the three tab bodies; each tab handler leaves exactly one
    /// of them active.
    /// </summary>
    public GameObject zcPanel;

    public GameObject hqPanel;

    public GameObject hzPanel;

    /// <summary>
    /// The two detail overlays open above the tabs and are closed only by CloseHZXQ and CloseHQXQ.
    /// </summary>
    public GameObject hzXQPanel;

    public GameObject hqXQPanel;

    public GameObject hqCreatPanel;


    /// <summary>
    /// One toggle is shared by every cooperation kind; XQClick rebinds its payload, so AIToggle
    /// writes to whichever kind was opened last.
    /// </summary>
    public Toggle aiToggle;

    /// <summary>
    /// Awake only selects the first tab and fills no rows, so InitUI must run before the lists show
    /// anything.
    /// </summary>
    private void Awake()
    {
        ZCClick();
    }

    /// <summary>
    /// Rebuilds all three tabs whichever one is visible; HQUpgradeBack calls it again so costs and
    /// states shown elsewhere stay in step.
    /// </summary>
    public void InitUI()
    {
        InitZCPanel();
        InitHQPanel();
        InitHZPanel();
    }

    /// <summary>
    /// Disables the active tab's own button and re-enables the other two; the buttons are looked up
    /// by child name on each call, so renaming them in the scene breaks tab switching.
    /// </summary>
    public void ZCClick()
    {
        zcPanel.SetActive(true);
        hqPanel.SetActive(false);
        hzPanel.SetActive(false);
        transform.Find("zcBtn").GetComponent<Button>().interactable = false;
        transform.Find("hqBtn").GetComponent<Button>().interactable=true;
        transform.Find("hzBtn").GetComponent<Button>().interactable = true;
    }

    void InitZCPanel()
    {
        // The competition button follows CheckContest only when the tab is rebuilt, not live.
        if (StageManager.Instance.School.GovernMgr.CheckContest())
        {
            zcPanel.transform.Find("competitionBtn").gameObject.SetActive(true);
        }
        else
        {
            zcPanel.transform.Find("competitionBtn").gameObject.SetActive(false);
        }

        // Content must already hold at least one row, because child 0 is the template cloned when
        // there are more kinds than rows.
        Transform Content = zcPanel.transform.Find("Viewport/Content");

        var source1 = ConfManager.Instance.PolicyKinds;
        // curKind is both the kind counter and the row index, so kind N fills row N in dictionary
        // order; with 3 kinds and 2 rows, rows 0 and 1 are reused and row 2 is cloned from row 0.
        int curKind = 0;
        foreach (var item in source1)
        {
            Transform kindT = null;
            if (curKind < Content.childCount)
            {
                kindT = Content.GetChild(curKind);
            }
            else
            {
                // Resetting localScale after SetParent keeps the clone at the template's size,
                // because reparenting keeps world scale by default.
                kindT = GameObject.Instantiate(Content.GetChild(0).gameObject).transform;
                kindT.SetParent(Content);
                kindT.localScale = new Vector3(1, 1, 1);
            }
            kindT.gameObject.SetActive(true);
            kindT.Find("nameT").GetComponent<Text>().text = item.Value.name;
            kindT.Find("desc").GetComponent<Text>().text = item.Value.desc;

            var source2 = ConfManager.Instance.PolicyItems[item.Key];
            Transform itemContent = kindT.Find("Btns");
            // Hides the surplus toggle slots; with 4 slots and 2 items, slots 0 and 1 show and
            // slots 2 and 3 hide. The loop below indexes slots directly, so a row needs at least
            // as many slots as its kind has items.
            for (int j = 0; j < itemContent.childCount; j++)
            {
                if (j < source2.Count)
                {
                    itemContent.GetChild(j).gameObject.SetActive(true);
                }
                else
                    itemContent.GetChild(j).gameObject.SetActive(false);
            }

            int curSourceIndex = 0;

            // The stored value is the selected item id for this kind, and Policy.Datas must
            // contain every kind key from PolicyKinds.
            int curState = StageManager.Instance.School.GovernMgr.Policy.Datas[item.Key];

            foreach (var item2 in source2)
            {
                Transform itemT = itemContent.GetChild(curSourceIndex);
                itemT.Find("Label").GetComponent<Text>().text = item2.Value.name;
                var btn = itemT.GetComponent<ToggleBtn>();

                // Each item gets its own payload, so ZCToggle learns which kind and item was
                // chosen.
                var press = new PolicyClick();
                press.kindID = item.Key;
                press.itemID = item2.Value.id;

                // Only the toggle whose id equals the stored selection is switched on; if no item
                // matches, every toggle in the row stays off.
                if (curState != item2.Value.id)
                {
                    itemT.GetComponent<Toggle>().isOn = false;
                }
                else
                {
                    
                    itemT.GetComponent<Toggle>().isOn = true;
                }
                btn.InitBtn(ZCToggle, press);


                curSourceIndex++;
            }

            curKind++;
        }
    }

    /// <summary>
    /// Calls for a toggle turning off do nothing, so only the newly chosen item updates the policy.
    /// </summary>
    public void ZCToggle(ToggleBtn nBtn)
    {
        if (nBtn.GetComponent<Toggle>().isOn)
        {
            // The payload is the PolicyClick built for this toggle in InitZCPanel.
            PolicyClick pressD = (PolicyClick)nBtn.nData;
            StageManager.Instance.School.GovernMgr.Policy.Update(pressD.kindID, pressD.itemID);

            var item = ConfManager.Instance.PolicyItems[pressD.kindID][pressD.itemID]; ;
            // The description popup is skipped for items with an empty desc.
            if (item.desc.Length > 0)
            {
                PanelAnima.nInstace.ShowText1(item.desc);
            }
        }
    }

    /// <summary>
    /// Unlike ZCToggle, this overload rebuilds the whole tab after updating, so every toggle
    /// reflects the new state, and it shows no popup.
    /// </summary>
    public void ZCClick(itemBtn nBtn)
    {
        PolicyClick pressD = (PolicyClick)nBtn.nData;
        StageManager.Instance.School.GovernMgr.Policy.Update(pressD.kindID, pressD.itemID);
        InitZCPanel();
    }

    public void HQClick()
    {
        zcPanel.SetActive(false);
        hqPanel.SetActive(true);
        hzPanel.SetActive(false);
        transform.Find("zcBtn").GetComponent<Button>().interactable = true;
        transform.Find("hqBtn").GetComponent<Button>().interactable = false;
        transform.Find("hzBtn").GetComponent<Button>().interactable = true;
    }

    void InitHQPanel()
    {
        // Rows follow the items the school already has, and each key must exist in LogistcItems
        // and LogistcLevels.
        var source = StageManager.Instance.School.LogistcMgr.Datas;
        Transform content = hqPanel.transform.Find("Scroll/Viewport/Content");
        int curT = 0;
        // cost adds keep_cost only for items in Normal or Upgrade state; an item under
        // construction adds 0. With keeps of 100 and 50 plus one item still building, the footer
        // shows 150.
        int cost = 0;
        foreach (var item in source)
        {
            Transform itemT = null;
            if (curT < content.childCount)
            {
                itemT = content.GetChild(curT);
            }
            else
            {
                itemT = GameObject.Instantiate(content.GetChild(0).gameObject).transform;
                itemT.SetParent(content);
                itemT.localScale = new Vector3(1, 1, 1);
            }
            itemT.gameObject.SetActive(true);
            var trueData = ConfManager.Instance.LogistcItems[item.Key];

            itemT.Find("nameT").GetComponent<Text>().text = trueData.name;
            itemT.Find("yxT").GetComponent<Text>().text = trueData.desc;

            // A coopera value of -1 hides the detail button; any other value is passed to XXClick
            // as the cooperation kind id.
            if (trueData.coopera == -1)
            {
                itemT.Find("xqBtn").gameObject.SetActive(false);
            }
            else
            {
                itemT.Find("xqBtn").gameObject.SetActive(true);
                itemT.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XXClick, trueData.coopera);
            }
            // While building, the row shows level 1 and upkeep 0, the upgrade button is disabled,
            // and timeT formats the remaining Days.
            if (item.Value.State == BuildState.Build)
            {
                itemT.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + "" + 1;
                itemT.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + "" + 0;
                itemT.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + "0";
                itemT.Find("sjBtn").GetComponent<Button>().interactable = false;
                itemT.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BuildDesc3"));
                itemT.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), item.Value.Days);
            }
            else
            {
                if (item.Value.State == BuildState.Normal || item.Value.State == BuildState.Upgrade)
                {
                    
                    itemT.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + "" + item.Value.Level;
                    // The current level's config row must exist; a negative next_cost marks the
                    // top level.
                    var trueLevelData = ConfManager.Instance.LogistcLevels[item.Key][item.Value.Level];
                    int curKeep = trueLevelData.keep_cost;
                    bool mIsMax = false;
                    if (trueLevelData.next_cost < 0)
                    {
                        mIsMax = true;
                    }
                    cost += curKeep;
                    itemT.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + "" + DescribeTool.ValueAddUnit(curKeep);
                    itemT.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) +DescribeTool.ValueAddUnit(trueLevelData.next_cost);


                    // In Normal state the button is bound to UpgradeClick, but at the top level it
                    // is disabled again and the upgrade cost reads 0.
                    if (item.Value.State == BuildState.Normal)
                    {

                        itemT.Find("sjBtn").GetComponent<itemBtn>().InitBtn(UpgradeClick, item.Key);
                        itemT.Find("sjBtn").GetComponent<Button>().interactable = true;
                        itemT.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc"));
                        itemT.Find("sjBtn/timeT").GetComponent<Text>().text = "";
                        if (mIsMax)
                        {
                            itemT.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc1"));
                            itemT.Find("sjBtn").GetComponent<Button>().interactable = false;
                            itemT.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + "" + 0;
                        }
                    }
                    else if (item.Value.State == BuildState.Upgrade)
                    {
                        itemT.Find("sjBtn").GetComponent<Button>().interactable = false;
                        itemT.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradingDesc"));
                        itemT.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")),item.Value.Days);
                    }

                }
            }

            curT++;
        }

        // The upkeep label sits under the panel root, not under hqPanel, so it holds the last
        // computed total whichever tab is shown.
        transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) +DescribeTool.ValueAddUnit(cost);
    }

    /// <summary>
    /// nData holds the coopera kind id set in InitHQPanel.
    /// </summary>
    public void XXClick(itemBtn nBtn)
    {
        int id = (int)nBtn.nData;
        var data = StageManager.Instance.School.CooperaMgr.GetData(id).Info.Datas;
        // With no entries, only a tip is shown and the overlay stays closed.
        if (data.Count < 1)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc6")));
            return;
        }
        hqXQPanel.SetActive(true);

        Transform Content = hqXQPanel.transform.Find("Scroll View/Viewport/Content");
        // All rows are hidden first so a shorter list leaves no stale names; the hidden row 0
        // still serves as the clone template.
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }
        int curT = 0;
        foreach (var item in data)
        {
            Transform itemT = null;
            if (curT < Content.childCount)
            {
                itemT = Content.GetChild(curT);
            }
            else
            {
                itemT = GameObject.Instantiate(Content.GetChild(0).gameObject).transform;
                itemT.SetParent(Content);
                itemT.localScale = new Vector3(1, 1, 1);
            }
            itemT.gameObject.SetActive(true);
            var trueData = ConfManager.Instance.CooperaItem1s[item.Key];
            itemT.Find("nameT").GetComponent<Text>().text = trueData.name;

            curT++;
        }

    }

    public void CloseHQCreat()
    {
        hqCreatPanel.SetActive(false);
    }

    /// <summary>
    /// Lists only configured items that the school has not built yet, so each build removes one row
    /// from the next listing.
    /// </summary>
    public void CreatHQ()
    {
        hqCreatPanel.SetActive(true);
        Transform Content = hqPanel.transform.Find("CreatPanel/Scroll View/Viewport/Content");
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }
        var source =  ConfManager.Instance.LogistcItems;
        int curT = 0;
        foreach (var item in source)
        {
            if (StageManager.Instance.School.LogistcMgr.Datas.ContainsKey(item.Key))
                continue;
            Transform itemT = null;
            if (curT < Content.childCount)
            {
                itemT = Content.GetChild(curT);
            }
            else
            {
                itemT = GameObject.Instantiate(Content.GetChild(0).gameObject).transform;
                itemT.SetParent(Content);
                itemT.localScale = new Vector3(1, 1, 1);
            }
            itemT.gameObject.SetActive(true);

            itemT.Find("nameT").GetComponent<Text>().text = item.Value.name;
            itemT.Find("yxT").GetComponent<Text>().text = "("+item.Value.desc +")";
            itemT.Find("timeT").GetComponent<Text>().text =LanguageTool.Get (ConfManager.Instance.GetShowDesc("TimeDesc1")) + item.Value.build_days;
            itemT.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CostDesc")) + DescribeTool.ValueAddUnit(item.Value.build_cost);

            itemT.Find("Button").GetComponent<itemBtn>().InitBtn(HQCreatClick, item.Key);



            curT++;
        }

        // If everything is already built, the panel is closed again at once and a tip is shown
        // instead.
        if (curT < 1)
        {
            hqCreatPanel.gameObject.SetActive(false);
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc7")));
        }
    }

    /// <summary>
    /// The confirmation quotes the level 1 upkeep, so LogistcLevels must define level 1 for every
    /// buildable id; the id travels to HQCreateBack as the dialog's payload.
    /// </summary>
    public void HQCreatClick(itemBtn btn)
    {
        int id = (int)btn.nData;
        var trueData = ConfManager.Instance.LogistcLevels[id][1];
        string curSay = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc24")), DescribeTool.ValueAddUnit(trueData.keep_cost));
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), curSay, HQCreateBack, id);
    }


    /// <summary>
    /// On 正确 it rebuilds the build list, shows a success tip, rebuilds the HQ tab with the new row
    /// and closes the build panel; any other code is shown and no panel changes.
    /// </summary>
    public void HQCreateBack(itemBtn btn)
    {
        int id = (int)btn.nData;
        ConfigType.ErrorCode error = StageManager.Instance.School.LogistcMgr.DoBuild(id);
        if (error == ConfigType.ErrorCode.正确)
        {
            CreatHQ();
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result1Desc")));
            InitHQPanel();
            CloseHQCreat();
        }
        else
        {
            ConfigType.ShowErorrCode(error);
        }
    }

    public void CloseHQXQ()
    {
        hqXQPanel.SetActive(false);
    }


    /// <summary>
    /// If no next level is configured, nothing happens. Otherwise Tipsdesc23 gets the increase, the
    /// current upkeep and the next upkeep; going from 100 to 150 passes 50, 100 and 150.
    /// </summary>
    public void UpgradeClick(itemBtn btn)
    {
        int id = (int)btn.nData;
        var data = StageManager.Instance.School.LogistcMgr.Datas[id];

        var trueData = ConfManager.Instance.LogistcLevels[id][data.Level];
        if (ConfManager.Instance.LogistcLevels[id].ContainsKey(data.Level+1))
        {
            var trueNext= ConfManager.Instance.LogistcLevels[id][data.Level + 1];
            string curSay = string.Format( LanguageTool.Get( ConfManager.Instance.GetShowDesc("Tipsdesc23")), DescribeTool.ValueAddUnit(trueNext.keep_cost- trueData.keep_cost),DescribeTool.ValueAddUnit(trueData.keep_cost), DescribeTool.ValueAddUnit(trueNext.keep_cost));
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), curSay, HQUpgradeBack, id);
        }
    }

    /// <summary>
    /// CanUpgrade is checked when the dialog is confirmed, not when the button was clicked; on
    /// success every tab is rebuilt through InitUI.
    /// </summary>
    public void HQUpgradeBack(itemBtn btn)
    {
        int id = (int)btn.nData;
        ConfigType.ErrorCode error =StageManager.Instance.School.LogistcMgr.Datas[id].CanUpgrade();
        if (error == ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.LogistcMgr.Datas[id].Upgrade();
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(error);
        }
    }

    /// <summary>
    /// If CheckFunc reports the feature as locked, its message is shown and the current tab stays
    /// as it was.
    /// </summary>
    public void HZClick()
    {
        string mDesc;
        if(!StageManager.Instance.School.CheckFunc("coopera",out mDesc))
        {
            PanelAnima.nInstace.ShowText1(mDesc);
            return;
        }

        zcPanel.SetActive(false);
        hqPanel.SetActive(false);
        hzPanel.SetActive(true);
        transform.Find("zcBtn").GetComponent<Button>().interactable = true;
        transform.Find("hqBtn").GetComponent<Button>().interactable = true;
        transform.Find("hzBtn").GetComponent<Button>().interactable = false;
    }


    void InitHZPanel()
    {
        var governMgr = StageManager.Instance.School.GovernMgr;
        Transform Content = hzPanel.transform.Find("Viewport/Content");

        var source = ConfManager.Instance.CooperaKinds;
        int curT = 0;
        foreach (var item in source)
        {
            // Kinds with show below 1 skip their row slot: with A (show 0) and B (show 1), B fills
            // row 0.
            if (item.Value.show < 1)
            {
                continue;
            }
            Transform itemT = null;
            if (curT < Content.childCount)
            {
                itemT = Content.GetChild(curT);
            }
            else
            {
                itemT = GameObject.Instantiate(Content.GetChild(0).gameObject).transform;
                itemT.SetParent(Content);
                itemT.localScale = new Vector3(1, 1, 1);
            }
            itemT.gameObject.SetActive(true);

            itemT.Find("nameT").GetComponent<Text>().text = item.Value.name ;
            var cData = StageManager.Instance.School.CooperaMgr.GetData(item.Key);
            var xqData = cData.Info.Datas;
            // The count is the number of partner entries this kind currently has in Info.Datas.
            itemT.Find("Text").GetComponent<Text>().text =LanguageTool.Get (ConfManager.Instance.GetShowDesc("NumberDesc")) + xqData.Count;
            itemT.Find("descT").GetComponent<Text>().text = item.Value.desc;


          

            itemT.Find("XQBtn").GetComponent<itemBtn>().InitBtn(XQClick, item.Key);


            curT++;
        }
    }

    /// <summary>
    /// endClick and InviteClick also call this with a new itemBtn carrying only the kind, so it
    /// must read nothing but nData from the button.
    /// </summary>
    public  void XQClick(itemBtn nBtn)
    {
        int mKind = (int)nBtn.nData;
        Debug.LogError("点击了详情！");
        var cData = StageManager.Instance.School.CooperaMgr.GetData(mKind);
        var xqData = cData.Info.Datas;


        Transform Content = hzXQPanel.transform.Find("Scroll View/Viewport/Content");
        for(int i=0;i<Content.childCount;i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }

        int curT = 0;

        var infoData = ConfManager.Instance.CooperaKinds[mKind];
        // invite 1 and -1 both show the auto toggle with different labels, and any other value
        // hides it; only positive values also enable invite buttons below, so -1 gets the toggle
        // but no invites.
        if (infoData.invite == 1 || infoData.invite == -1)
        {
            aiToggle.gameObject.SetActive(true);

            if (infoData.invite == 1)
            {
                aiToggle.transform.Find("Label").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AutomaticDesc1"));
            }
            else if (infoData.invite == -1)
            {
                aiToggle.transform.Find("Label").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AutomaticDesc2"));
            }

            // The payload is rebound before isOn is set, so AIToggle writes to this kind.
            aiToggle.GetComponent<ToggleBtn>().InitBtn(AIToggle, mKind);

            // Auto.Value 1 switches the toggle on; any other value leaves it off.
            if (StageManager.Instance.School.CooperaMgr.GetData(mKind).Auto.Value == 1)
            {
                aiToggle.isOn = true;
            }
            else
            {
                aiToggle.isOn = false;
            }
        }
        else
        {
            aiToggle.gameObject.SetActive(false);
        }

        foreach (var item in xqData)
        {
            Transform itemT = null;
            if (curT < Content.childCount)
            {
                itemT = Content.GetChild(curT);
            }
            else
            {
                itemT = GameObject.Instantiate(Content.GetChild(0).gameObject).transform;
                itemT.SetParent(Content);
                itemT.localScale = new Vector3(1, 1, 1);
            }
            itemT.gameObject.SetActive(true);

            // The payload carries the kind and the partner key to endClick and InviteClick.
            CooperationClick press = new CooperationClick();
            press.kind = mKind;
            press.xqID = item.Key;
            //可管理
            {
                itemT.Find("zzBtn").gameObject.SetActive(true);
            }
            itemT.Find("zzBtn").GetComponent<itemBtn>().InitBtn(endClick, press);
            var trueData = ConfManager.Instance.CooperaItem1s[item.Key];
            itemT.Find("nameT").GetComponent<Text>().text = trueData.name;
            itemT.Find("Text").GetComponent<Text>().text = trueData.desc;
            // The label ends up as RelationDesc, a colon, and this partner's value from
            // Info.Datas.
            itemT.Find("Text").GetComponent<Text>().text = LanguageTool.Get( ConfManager.Instance.GetShowDesc("RelationDesc")) + ":" + item.Value;

            if (infoData.invite > 0)
            {
                // A partner already in Act shows a disabled invite button, so its earlier binding
                // can't fire; otherwise the button is enabled and bound to InviteClick.
                if (StageManager.Instance.School.CooperaMgr.GetData(press.kind).Act.Exist(item.Key))
                {
                    itemT.Find("yqBtn").gameObject.SetActive(true);
                    itemT.Find("yqBtn").GetComponent<Button>().interactable = false;
                    itemT.Find("yqBtn/Text").GetComponent<Text>().text =LanguageTool.Get (ConfManager.Instance.GetShowDesc("alreadyInvite"));
                }
                else
                {
                    itemT.Find("yqBtn").gameObject.SetActive(true);
                    itemT.Find("yqBtn").GetComponent<Button>().interactable = true;
                    itemT.Find("yqBtn/Text").GetComponent<Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("inviteDesc"));
                    itemT.Find("yqBtn").GetComponent<itemBtn>().InitBtn(InviteClick, press);
                }
            }
            else
            {
                itemT.Find("yqBtn").gameObject.SetActive(false);
            }


            curT++;
        }

        // Adds a progress row when CanteenShops has more entries than partners listed. The row
        // after the partners is reused, and cloned only when there is none yet.
        if (ConfManager.Instance.CanteenShops.Count > curT)
        {
            Transform itemT = curT < Content.childCount ? Content.GetChild(curT) : GameObject.Instantiate(Content.GetChild(0).gameObject).transform;
            itemT.SetParent(Content);
            itemT.gameObject.SetActive(true);
            itemT.localScale = new Vector3(1, 1, 1);
            // The extra row shows this kind's Progress followed by a percent sign; its text is
            // cleared and both buttons are hidden, so a reused partner row keeps no stale actions.
            itemT.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("attractDesc3")) + StageManager.Instance.School.CooperaMgr.GetData(mKind).Progress+"%";
            itemT.Find("Text").GetComponent<Text>().text = "";
            itemT.Find("yqBtn").gameObject.SetActive(false);
            itemT.Find("zzBtn").gameObject.SetActive(false);
        }

        // The overlay is shown only after every row is filled.
        hzXQPanel.SetActive(true);
    }


    /// <summary>
    /// After the partner is removed, the detail list is redrawn for the same kind and the HZ tab is
    /// rebuilt so its count drops by one.
    /// </summary>
    public void endClick(itemBtn btn)
    {
        CooperationClick press = (CooperationClick)btn.nData;
        StageManager.Instance.School.CooperaMgr.GetData(press.kind).Info.Remove(press.xqID);
        itemBtn kindBtn = new itemBtn();
        kindBtn.nData = press.kind;
        XQClick(kindBtn);
        InitHZPanel();
    }

    /// <summary>
    /// Redrawing after DoInvite lets the row change to the already-invited state once Act contains
    /// the partner.
    /// </summary>
    public void InviteClick(itemBtn btn)
    {
        CooperationClick press = (CooperationClick)btn.nData;

        StageManager.Instance.School.CooperaMgr.GetData(press.kind).DoInvite(press.xqID);
        itemBtn kindBtn = new itemBtn();
        kindBtn.nData = press.kind;
        XQClick(kindBtn);
        Debug.LogError("点击了邀请!");
    }

    public void CloseHZXQ()
    {
        hzXQPanel.SetActive(false);
    }

    /// <summary>
    /// The state comes from the shared aiToggle and the kind from the payload; on stores 1 and off
    /// stores 0.
    /// </summary>
    public void AIToggle(ToggleBtn toggleBtn)
    {
        int kind = (int)toggleBtn.nData;
        if (aiToggle.isOn)
        {
            StageManager.Instance.School.CooperaMgr.GetData(kind).Auto.Value = 1;
        }
        else
        {
            StageManager.Instance.School.CooperaMgr.GetData(kind).Auto.Value = 0;
        }
    }

    /// <summary>
    /// Opens another window through UIManage; this panel stays as it is.
    /// </summary>
    public void PlanBtn()
    {
        UIManage.nInstace.ShowActivityPanel(true);
    }

    public void CompetitionPanel()
    {
        UIManage.nInstace.ShowCompetitionPanel(true);
    }
}


/// <summary>
/// kindID keys PolicyItems and Policy.Datas; itemID is the chosen item's id, the value stored as
/// the kind's selection.
/// </summary>
public class PolicyClick
{
    public int kindID;
    public int itemID;
}

/// <summary>
/// kind selects the CooperaMgr data; xqID is the partner key used in Info.Datas, CooperaItem1s and
/// Act.
/// </summary>
public class CooperationClick
{
    public int kind;
    public int xqID;
}
