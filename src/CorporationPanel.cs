/*
 * Shows the school's associations as reusable rows, each with level, support or upgrade buttons,
 * upgrade cost and upkeep chosen by its build state. An optional progress row and an upkeep total
 * follow. A second panel lists associations that can be created. Support, upgrade and creation
 * pass a check or a confirmation, and on success InitUI runs again to redraw from the live data.
 * InitUI must run before CreatBtn, which reads the map cached there.
 */
using SchoolMaster.Conf;
using SchoolMaster.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

public class CorporationPanel : FormControl
{
    public Transform itemParent;
    public Transform creatPanel;
    public Transform creatParent;
    /// <summary>
    /// Reference to the live association map, set in InitUI and read by CreatBtn to skip
    /// associations already present.
    /// </summary>
    private Dictionary<int, AssociaData> nAssociaData;

    private void Awake()
    {
        transform.Find("desc").GetComponent<Text>().text = DescribeTool.GetShowDesc("AssociaHelpDesc");
    }

    public void InitUI()
    {
        var count = 0;
        var cost = 0;
        nAssociaData = StageManager.Instance.School.AssociaMgr.Datas;

        // Rows follow the map's iteration order. Each entry's key doubles as the level table key
        // and as the upgrade button's data.
        foreach (var item in StageManager.Instance.School.AssociaMgr.Datas)
        {
            Transform it = null;
            if (count < itemParent.childCount)
            {
                it = itemParent.GetChild(count);
            }
            else
            {
                it = Instantiate(itemParent.GetChild(0).gameObject).transform;
                it.SetParent(itemParent);
                it.localScale = new Vector3(1f, 1f, 1f);
            }
            // The display config is looked up by the data's Ident, not by the map key.
            var item1 = ConfManager.Instance.AssociaItems[item.Value.Ident];
            it.gameObject.SetActive(true);
            // A reused row may have been the progress row last time, so its detail group is shown
            // again and the progress text is cleared.
            var tran = it.Find("ShowXQ");
            tran.gameObject.SetActive(true);
            it.Find("progressT").GetComponent<Text>().text = "";
            tran.Find("nameT").GetComponent<Text>().text = item1.name;
            tran.Find("yxT").GetComponent<Text>().text = "(" + item1.desc + ")";
            tran.Find("djT").GetComponent<Text>().text = DescribeTool.GetShowDesc("LevelDesc") + item.Value.Level.ToString();
            bool canUpgrade = false;
            // A config with active above zero gets the upgrade button. Any other config gets the
            // support button when Support is zero, or the stop-support button otherwise, and never
            // an upgrade. canUpgrade records whether the upgrade button is in use.
            if (item1.active > 0)
            {
                tran.Find("sjBtn").gameObject.SetActive(true);
                canUpgrade = true;
                tran.Find("zcBtn").gameObject.SetActive(false);
                tran.Find("bzcBtn").gameObject.SetActive(false);
            }
            else
            {
                tran.Find("sjBtn").gameObject.SetActive(false);
                if (item.Value.Support.Value == 0)
                {
                    tran.Find("zcBtn").GetComponent<itemBtn>().InitBtn(ZCClick, item.Value);
                    tran.Find("zcBtn").gameObject.SetActive(true);
                    // A negative next_cost is treated as the top level: the support button shows
                    // the UpgradeDesc1 text and cannot be pressed, and the cost reads max.
                    if (ConfManager.Instance.AssociaLevels[item.Key][item.Value.Level].next_cost < 0)
                    {
                        tran.Find("levelT").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeCost") + "max";
                        canUpgrade = false;
                        tran.Find("zcBtn/Text").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeDesc1");
                        tran.Find("zcBtn").GetComponent<Button>().interactable = false;
                    }
                    tran.Find("bzcBtn").gameObject.SetActive(false);
                }
                else
                {
                    tran.Find("bzcBtn").GetComponent<itemBtn>().InitBtn(BZCClick, item.Value);
                    tran.Find("zcBtn").gameObject.SetActive(false);
                    tran.Find("bzcBtn").gameObject.SetActive(true);
                }
            }

            // Normal state shows the configured upgrade cost and the data's own KeepCost, adding
            // it to the total. A negative next_cost shows a cost of 0 and disables the upgrade
            // button.
            if (item.Value.State == BuildState.Normal)
            {
                var cData = ConfManager.Instance.AssociaLevels[item.Key][item.Value.Level];
                if (cData.next_cost < 0)
                {
                    tran.Find("levelT").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeCost") + 0;
                    canUpgrade = false;
                    tran.Find("sjBtn/Text").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeDesc1");
                    tran.Find("sjBtn").GetComponent<Button>().interactable = false;
                }
                else
                {
                    tran.Find("levelT").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeCost") + DescribeTool.ValueAddUnit(cData.next_cost);
                }
                cost += item.Value.KeepCost;
                tran.Find("whT").GetComponent<Text>().text = DescribeTool.GetShowDesc("MaintainDesc") + DescribeTool.ValueAddUnit(item.Value.KeepCost);
                if (canUpgrade)
                {
                    tran.Find("sjBtn").GetComponent<itemBtn>().InitBtn(UpgradeClick, item.Key);
                    tran.Find("sjBtn").GetComponent<Button>().interactable = true;
                    tran.Find("sjBtn/Text").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeDesc");
                    tran.Find("sjBtn/timeT").GetComponent<Text>().text = "";
                }
            }
            else if (item.Value.State == BuildState.Build)
            {
                tran.Find("levelT").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeCost") + 0;
                tran.Find("whT").GetComponent<Text>().text = DescribeTool.GetShowDesc("MaintainDesc") + 0;
                if (canUpgrade)
                {
                    tran.Find("sjBtn").GetComponent<Button>().interactable = false;
                    tran.Find("sjBtn/Text").GetComponent<Text>().text = DescribeTool.GetShowDesc("BuildDesc");
                    tran.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(DescribeTool.GetShowDesc("TimeDesc3"), item.Value.Days);
                }
            }
            else
            {
                var cData = ConfManager.Instance.AssociaLevels[item.Key][item.Value.Level];
                tran.Find("levelT").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradeCost") + DescribeTool.ValueAddUnit(cData.next_cost);
                cost += cData.keep_cost;
                tran.Find("whT").GetComponent<Text>().text = DescribeTool.GetShowDesc("MaintainDesc") + DescribeTool.ValueAddUnit(cData.keep_cost);
                if (canUpgrade)
                {
                    tran.Find("sjBtn").GetComponent<Button>().interactable = false;
                    tran.Find("sjBtn/Text").GetComponent<Text>().text = DescribeTool.GetShowDesc("UpgradingDesc");
                    tran.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(DescribeTool.GetShowDesc("TimeDesc3"), item.Value.Days);
                }
            }
            count++;
        }
        // One extra row is added when any config with active other than 1 is not in the map yet.
        // That row hides the details and shows the manager's Progress as a percentage, for example
        // 45 becomes 45%.
        var flag = false;
        foreach (var item in ConfManager.Instance.AssociaItems.Values)
        {
            if (item.active != 1 && !nAssociaData.ContainsKey(item.id))
            {
                flag = true;
                break;
            }
        }
        if (flag)
        {
            Transform it = null;
            if (count < itemParent.childCount)
            {
                it = itemParent.GetChild(count);
            }
            else
            {
                it = Instantiate(itemParent.GetChild(0).gameObject).transform;
                it.SetParent(itemParent);
                it.localScale = new Vector3(1f, 1f, 1f);
            }
            it.gameObject.SetActive(true);
            it.Find("ShowXQ").gameObject.SetActive(false);
            it.Find("progressT").GetComponent<Text>().text = DescribeTool.GetShowDesc("attractDesc4") + StageManager.Instance.School.AssociaMgr.Progress + "%";
        }
        // The footer total includes Normal rows and other-state rows, but not rows in the Build
        // state.
        transform.Find("UpkeepText").GetComponent<Text>().text = DescribeTool.GetShowDesc("mMaintainDesc") + DescribeTool.ValueAddUnit(cost);
    }
    /// <summary>
    /// Support is applied only when CanSupport returns 正确; otherwise the code is shown as a tip and
    /// nothing changes.
    /// </summary>
    public void ZCClick(itemBtn btn)
    {
        var nAssociaData = (AssociaData)btn.nData;
        var result = nAssociaData.CanSupport();
        if (result == ConfigType.ErrorCode.正确)
        {
            nAssociaData.DoSupport();
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(result);
        }
    }
    /// <summary>
    /// Stopping support runs no check and always redraws the list.
    /// </summary>
    public void BZCClick(itemBtn btn)
    {
        var nAssociaData = (AssociaData)btn.nData;
        nAssociaData.NotSupport();
        InitUI();
    }

    /// <summary>
    /// A confirmation is shown only when the level table has a next level. Its text gets the upkeep
    /// rise, the current upkeep and the next upkeep, so going from 100 to 150 shows 50, 100 and
    /// 150. Without a next level the click does nothing.
    /// </summary>
    public void UpgradeClick(itemBtn btn)
    {
        var tData = (int)btn.nData;
        var nAssociaData = StageManager.Instance.School.AssociaMgr.Datas[tData];
        var config = ConfManager.Instance.AssociaLevels[tData];
        var level = config[nAssociaData.Level];
        if (config.ContainsKey(nAssociaData.Level + 1))
        {
            var nextLevel = config[nAssociaData.Level + 1];
            string desc = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")),
                                              DescribeTool.ValueAddUnit(nextLevel.keep_cost - level.keep_cost),
                                              DescribeTool.ValueAddUnit(level.keep_cost),
                                              DescribeTool.ValueAddUnit(nextLevel.keep_cost));
            TipsPanel.nInstace.ShowTwoPanel(
                LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), desc,
                UpgradeBack, tData);
        }
    }

    /// <summary>
    /// Confirmation callback: looks the association up again by key and runs CanUpgrade at confirm
    /// time before upgrading and redrawing.
    /// </summary>
    public void UpgradeBack(itemBtn btn)
    {
        var nData = (int)btn.nData;
        var result = StageManager.Instance.School.AssociaMgr.Datas[nData].CanUpgrade();
        if (result == ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.AssociaMgr.Datas[nData].Upgrade();
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(result);
        }
    }
    /// <summary>
    /// Opens the creation panel, hides all its rows, and lists every config with active above zero
    /// that is missing from the cached map, reusing or cloning rows as InitUI does. If none
    /// qualify, the panel closes again and a tip is shown.
    /// </summary>
    public void CreatBtn()
    {
        creatPanel.gameObject.SetActive(true);
        var count = 0;

        for (int i = 0; i < creatParent.childCount; i++)
        {
            creatParent.GetChild(i).gameObject.SetActive(false);
        }

        foreach (var item in ConfManager.Instance.AssociaItems)
        {
            if (!nAssociaData.ContainsKey(item.Value.id) && item.Value.active > 0)
            {
                Transform it = null;
                if (count < creatParent.childCount)
                {
                    it = creatParent.GetChild(count);
                }
                else
                {
                    it = Instantiate(creatParent.GetChild(0).gameObject).transform;
                    it.SetParent(creatParent);
                    it.localScale = new Vector3(1f, 1f, 1f);
                }
                it.gameObject.SetActive(true);

                it.Find("nameT").GetComponent<Text>().text = item.Value.name;
                it.Find("yxT").GetComponent<Text>().text = "(" + item.Value.desc + ")";

                it.Find("timeT").GetComponent<Text>().text = DescribeTool.GetShowDesc("TimeDesc1") + item.Value.build_days;
                it.Find("cionT").GetComponent<Text>().text = DescribeTool.GetShowDesc("CostDesc") + DescribeTool.ValueAddUnit(item.Value.build_cost);
                it.Find("Button").GetComponent<itemBtn>().InitBtn(ClickCreat, item.Key);
                count++;
            }
        }
        if (count < 1)
        {
            creatPanel.gameObject.SetActive(false);
            PanelAnima.nInstace.ShowText1(DescribeTool.GetShowDesc("TipsDesc7"));
        }
    }
    public void ClickCreat(itemBtn btn)
    {
        var ident = (int)btn.nData;
        // The prompt quotes the level 1 upkeep, so the level table must hold a level 1 entry for
        // this id.
        var config = ConfManager.Instance.AssociaLevels[ident][1];
        string desc = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc24")),
                                              DescribeTool.ValueAddUnit(config.keep_cost));
        TipsPanel.nInstace.ShowTwoPanel(
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), desc,
            CreatBack, ident);
    }
    /// <summary>
    /// When DoBuild returns 正确, a result text is shown, the list is redrawn so the new association
    /// appears, and the creation panel closes. On failure the panel stays open and the error tip is
    /// shown.
    /// </summary>
    public void CreatBack(itemBtn btn)
    {
        var nData = (int)btn.nData;
        var result = StageManager.Instance.School.AssociaMgr.DoBuild(nData);
        if (result == ConfigType.ErrorCode.正确)
        {
            PanelAnima.nInstace.ShowText1(DescribeTool.GetShowDesc("Result1Desc"));
            InitUI();
            CloseCreatPanel();
        }
        else
        {
            ConfigType.ShowErorrCode(result);
        }
    }
    public void CloseCreatPanel()
    {
        creatPanel.gameObject.SetActive(false);
    }
}
