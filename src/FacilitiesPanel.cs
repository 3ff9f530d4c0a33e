/*
 * Drives one college's facility screen: a list of its existing facilities with level, upkeep and
 * upgrade state, a create panel listing configured facilities it lacks, and confirm dialogs for
 * building and upgrading. InitUI must run first, because it stores the college id in dicSchoolID,
 * which every later handler uses. Create and upgrade clicks show a TipsPanel confirmation whose
 * callback, CreatBack or UpgradeBack, calls the college's CbuildMgr and then redraws the list
 * through InitUI. Facility settings come from ConfManager.CbuildItem2s for the college and from
 * CbuildLevels per facility and level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Data;
using SchoolMaster.Conf;
using SchoolMaster;

public class FacilitiesPanel : MonoBehaviour {
    public Transform itemParent;
    public Transform creatPanel;
    public Transform creatParent;
    int dicSchoolID;

    public void InitUI(int nSchoolID) {
        dicSchoolID = nSchoolID;
        CollegeData college = StageManager.Instance.School.CollegeMgr.GetData(nSchoolID);
        // Sum of keep_cost over facilities in Normal or Upgrade state; facilities in Build state
        // add nothing. Two finished facilities with keep_cost 100 and 250 plus one under
        // construction give 350.
        int itemAllCost = 0;
        int indexItem = 0;
        Dictionary<int, CbuildData> cbuildList = college.CbuildMgr.Datas;
        // All rows are hidden first so rows left from a longer earlier list do not stay visible.
        for (int i = 0; i < itemParent.childCount; i++) {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        foreach (KeyValuePair<int, CbuildData> item in cbuildList) {
            Transform itemTransfrom = null;
            // Rows are reused by index and child 0 is cloned when more are needed, with scale
            // reset after SetParent as in the other lists.
            if (indexItem < itemParent.childCount) {
                itemTransfrom = itemParent.GetChild(indexItem);
            } else {
                itemTransfrom = Instantiate(itemParent.GetChild(0).gameObject).transform;
                itemTransfrom.SetParent(itemParent);
                itemTransfrom.localScale = new Vector3(1, 1, 1);
            }
            itemTransfrom.gameObject.SetActive(true);
            // Config is looked up by college id and facility key, so every facility in Datas needs
            // a CbuildItem2s entry for this college.
            CbuildItem cbuildConf = ConfManager.Instance.CbuildItem2s[dicSchoolID][item.Key];
            itemTransfrom.Find("nameT").GetComponent<Text>().text = cbuildConf.name;
            itemTransfrom.Find("yxT").GetComponent<Text>().text = cbuildConf.desc;
            if (item.Value.State == BuildState.Normal || item.Value.State == BuildState.Upgrade) {
                itemTransfrom.Find("djT").GetComponent<Text>().text = LanguageTool.Get(
                    ConfManager.Instance.GetShowDesc("LevelDesc")
                )
                    + item.Value.Level.ToString();
                // Level config is keyed by config id and current level; a facility in Upgrade
                // state still shows its current level's costs.
                CbuildLevel cbuildLevelConf = ConfManager.Instance.CbuildLevels[cbuildConf.id][item.Value.Level];
                int itemKeepCost = cbuildLevelConf.keep_cost;
                itemAllCost += itemKeepCost;
                itemTransfrom.Find("whT").GetComponent<Text>().text =
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc"))
                    + DescribeTool.ValueAddUnit(itemKeepCost);
                itemTransfrom.Find("levelT").GetComponent<Text>().text =
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost"))
                    + DescribeTool.ValueAddUnit(cbuildLevelConf.next_cost);
                bool isLevelMax = false;
                // A negative next_cost marks the last level; the Normal branch then shows 0 as
                // upgrade cost and disables the button.
                if (cbuildLevelConf.next_cost < 0) {
                    isLevelMax = true;
                }
                // The upgrade button is live only in Normal state; during an upgrade it is
                // disabled and shows the remaining Days through the TimeDesc3 format.
                if (item.Value.State == BuildState.Normal) {
                    itemTransfrom.Find("SJBtn").GetComponent<itemBtn>().InitBtn(new itemBtn.ClickEvents(SJClick), item.Key);
                    itemTransfrom.Find("SJBtn").GetComponent<Button>().interactable = true;
                    itemTransfrom.Find("SJBtn/Text").GetComponent<Text>().text = LanguageTool.Get(
                        ConfManager.Instance.GetShowDesc("UpgradeDesc")
                    );
                    // timeT is cleared because a reused row may still hold a countdown from an
                    // earlier fill.
                    itemTransfrom.Find("SJBtn/timeT").GetComponent<Text>().text = "";
                    if (isLevelMax) {
                        itemTransfrom.Find("levelT").GetComponent<Text>().text =
                            LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0.ToString();
                        itemTransfrom.Find("SJBtn/Text").GetComponent<Text>().text = LanguageTool.Get(
                            ConfManager.Instance.GetShowDesc("UpgradeDesc1")
                        );
                        itemTransfrom.Find("SJBtn").GetComponent<Button>().interactable = false;
                    }
                } else {
                    itemTransfrom.Find("SJBtn").GetComponent<Button>().interactable = false;
                    itemTransfrom.Find("SJBtn/Text").GetComponent<Text>().text = LanguageTool.Get(
                        ConfManager.Instance.GetShowDesc("UpgradingDesc")
                    );
                    itemTransfrom
                        .Find("SJBtn/timeT")
                        .GetComponent<Text>()
                        .text = string.Format(
                        LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")),
                        item.Value.Days
                    );
                }
            } else if (item.Value.State == BuildState.Build) {
                // A facility under construction shows zero level, upkeep and upgrade cost, and its
                // disabled button shows the build countdown.
                itemTransfrom.Find("djT").GetComponent<Text>().text =
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + 0.ToString();
                itemTransfrom.Find("whT").GetComponent<Text>().text =
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + 0.ToString();
                itemTransfrom.Find("levelT").GetComponent<Text>().text =
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + "0";
                itemTransfrom.Find("SJBtn").GetComponent<Button>().interactable = false;
                itemTransfrom.Find("SJBtn/Text").GetComponent<Text>().text = LanguageTool.Get(
                    ConfManager.Instance.GetShowDesc("BuildDesc")
                );
                itemTransfrom
                    .Find("SJBtn/timeT")
                    .GetComponent<Text>()
                    .text = string.Format(
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")),
                    item.Value.Days
                );
            }
            indexItem++;
        }
        // The total covers only facilities drawn through the Normal or Upgrade branch above.
        transform.Find("UpkeepText").GetComponent<Text>().text =
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc"))
            + DescribeTool.ValueAddUnit(itemAllCost);
    }
    /// <summary>
    /// Opens the create panel listing configured facilities for this college that are not keys in
    /// CbuildMgr.Datas; any facility present in Datas, whatever its state, is left out.
    /// </summary>
    public void CreatBtn() {
        Debug.Log("创建显示");
        creatPanel.gameObject.SetActive(true);
        for (int i = 0; i < creatParent.childCount; i++) {
            creatParent.GetChild(i).gameObject.SetActive(false);
        }
        Dictionary<int, CbuildData> cbuildList = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).CbuildMgr.Datas;
        Dictionary<int, CbuildItem> cbuildListConf = ConfManager.Instance.CbuildItem2s[dicSchoolID];
        int indexItem = 0;
        foreach (KeyValuePair<int, CbuildItem> item in cbuildListConf) {
            if (cbuildList.ContainsKey(item.Key)) continue;
            Transform itemTransfrom = null;
            if (indexItem < creatParent.childCount) {
                itemTransfrom = creatParent.GetChild(indexItem);
            } else {
                itemTransfrom = Instantiate(creatParent.GetChild(0).gameObject).transform;
                itemTransfrom.SetParent(creatParent);
                itemTransfrom.localScale = new Vector3(1, 1, 1);
            }
            itemTransfrom.gameObject.SetActive(true);
            itemTransfrom.Find("nameT").GetComponent<Text>().text = item.Value.name;
            itemTransfrom.Find("yxT").GetComponent<Text>().text = item.Value.desc;
            itemTransfrom.Find("timeT").GetComponent<Text>().text =
                LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc1")) + item.Value.build_days.ToString();
            itemTransfrom.Find("cionT").GetComponent<Text>().text =
                LanguageTool.Get(ConfManager.Instance.GetShowDesc("CostDesc"))
                + DescribeTool.ValueAddUnit(item.Value.build_cost);
            // The button carries the config key, which ClickCreat reads back from nData.
            itemTransfrom.Find("Button").GetComponent<itemBtn>().InitBtn(new itemBtn.ClickEvents(ClickCreat), item.Key);
            indexItem++;
        }
        // When every configured facility already exists, the panel is closed again and a tip is
        // shown instead.
        if (indexItem < 1) {
            creatPanel.gameObject.SetActive(false);
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc7")));
        }
    }
    public void ClickCreat(itemBtn btn) {
        int cbuildItemID = (int)btn.nData;
        // The confirmation quotes the level-1 keep_cost, so CbuildLevels must hold level 1 for
        // every facility that can be created.
        CbuildLevel cbuildLevelConf = ConfManager.Instance.CbuildLevels[cbuildItemID][1];
        string descText = string.Format(
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc24")),
            DescribeTool.ValueAddUnit(cbuildLevelConf.keep_cost)
        );
        // CreatBack reads the facility id from the nData of the button it receives.
        TipsPanel.nInstace.ShowTwoPanel(
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")),
            descText,
            new itemBtn.ClickEvents(CreatBack),
            cbuildItemID
        );
    }
    public void CreatBack(itemBtn btn) {
        int cbuildItemID = (int)btn.nData;
        Debug.Log("点击了创建" + cbuildItemID);
        ConfigType.ErrorCode result = StageManager.Instance.School.CollegeMgr
            .GetData(dicSchoolID)
            .CbuildMgr.DoBuild(cbuildItemID);
        // On any code other than ErrorCode.正确 the error is shown and neither list is refreshed.
        if (result != ConfigType.ErrorCode.正确) {
            ConfigType.ShowErorrCode(result);
            return;
        }
        // CreatBtn rebuilds the create list without the new facility and shows its own tip if none
        // remain; InitUI then redraws the facility list and the create panel is closed at the end
        // either way.
        CreatBtn();
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result1Desc")));
        InitUI(dicSchoolID);
        CloseCreatPanel();
    }
    public void ClosePanel() {
        this.gameObject.SetActive(false);
    }
    public void SJClick(itemBtn btnData) {
        Debug.Log("点击升级");
        int cbuildItemID = (int)btnData.nData;
        // The id comes from a row drawn from Datas, so the key is present when the button is
        // pressed.
        CbuildData cbuildData = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).CbuildMgr.Datas[cbuildItemID];
        CbuildLevel cbuildLevel = ConfManager.Instance.CbuildLevels[cbuildItemID][cbuildData.Level];
        // Without a config entry for the next level the click does nothing and no dialog opens.
        if (!ConfManager.Instance.CbuildLevels[cbuildItemID].ContainsKey(cbuildData.Level + 1)) return;
        CbuildLevel cbuildLevelNext = ConfManager.Instance.CbuildLevels[cbuildItemID][cbuildData.Level + 1];
        // Format arguments are the upkeep increase, the current upkeep and the next upkeep:
        // keep_cost 100 at the current level and 160 at the next give 60, 100 and 160.
        string descText = string.Format(
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")),
            DescribeTool.ValueAddUnit(cbuildLevelNext.keep_cost - cbuildLevel.keep_cost),
            DescribeTool.ValueAddUnit(cbuildLevel.keep_cost),
            DescribeTool.ValueAddUnit(cbuildLevelNext.keep_cost)
        );
        TipsPanel.nInstace.ShowTwoPanel(
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")),
            descText,
            new itemBtn.ClickEvents(UpgradeBack),
            cbuildItemID
        );
    }
    public void UpgradeBack(itemBtn btnData) {
        int cbuildItemID = (int)btnData.nData;
        // Upgrade runs only when CanUpgrade returns ErrorCode.正确; otherwise the error code is
        // shown and the list is not redrawn.
        ConfigType.ErrorCode result = StageManager.Instance.School.CollegeMgr
            .GetData(dicSchoolID)
            .CbuildMgr.GetData(cbuildItemID)
            .CanUpgrade();
        if (result != ConfigType.ErrorCode.正确) {
            ConfigType.ShowErorrCode(result);
            return;
        }
        StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).CbuildMgr.GetData(cbuildItemID).Upgrade();
        InitUI(dicSchoolID);
    }
    public void CloseCreatPanel() {
        creatPanel.gameObject.SetActive(false);
    }
}
