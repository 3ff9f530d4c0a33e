/*
 * Draws the school's services panel in a Unity UI, one row per owned service from
 * ServiceMgr.Datas, with config text, upkeep, level, upgrade state and a summed upkeep total.
 * Buttons carry ids in itemBtn.nData. Upgrades and builds first show a TipsPanel confirm whose
 * callback runs the data-layer action and then redraws with InitUI. A build popup lists configured
 * services not yet owned, and a partner list for a cooperation kind lets the player invite or end
 * partners and switch auto mode. Every change in the partner list redraws it by calling XQClick
 * again, and closing it redraws the main list. All three lists pool their rows: existing children
 * are reused by index and child 0 is cloned when more are needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster;

public class ServicePanel : FormControl
{
    /// <summary>
    /// Holds one row per owned service; its first child is the template cloned when InitUI needs
    /// more rows than exist, so it must always keep at least one child.
    /// </summary>
    public Transform itemParent;
    /// <summary>
    /// Build popup, opened by CreatBtn and closed by CloseCreatPanel or after a successful build.
    /// </summary>
    public Transform creatServicPanel;
    /// <summary>
    /// Rows for services that can still be built; child 0 is the clone template, as with
    /// itemParent.
    /// </summary>
    public Transform creatItemParent;
    /// <summary>
    /// Partner list, opened by XQClick and hidden by XQClose.
    /// </summary>
    public Transform xqPanel;
    /// <summary>
    /// Parent of the partner rows; child 0 is the clone template.
    /// </summary>
    public Transform xqParentPanel;
    /// <summary>
    /// Auto-mode toggle in the partner list; it is shown only for kinds whose invite is 1 or -1,
    /// and its isOn mirrors that kind's Auto value.
    /// </summary>
    public Toggle aiToggle;
    /// <summary>
    /// Redraws every owned service row and the upkeep total; it is called again after each upgrade,
    /// build or partner-list close, so the text follows the current data.
    /// </summary>
    public void InitUI()
    {

        SchoolData s = StageManager.Instance.School;
        Dictionary<int, ServiceData> data = s.ServiceMgr.Datas;
        // i is the row index and also the count of rows filled so far; upkeep accumulates the
        // total shown at the end.
        int i = 0;
        int upkeep = 0;
        foreach (KeyValuePair<int, ServiceData> item in data)
        {
            Transform itemTrans = null;
            // An existing row at index i is reused; otherwise child 0 is cloned and its local
            // scale reset to 1, since SetParent keeps world scale by default and can leave the
            // clone scaled.
            if (i < itemParent.childCount)
            {
                itemTrans = itemParent.GetChild(i);
            }
            else
            {
                itemTrans = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                itemTrans.SetParent(itemParent);
                itemTrans.localScale = new Vector3(1, 1, 1);
            }
            itemTrans.gameObject.SetActive(true);
            // The config entry is found by the service's Ident, while the level table below is
            // looked up by the dictionary key.
            ServiceItem item1 = ConfManager.Instance.ServiceItems[item.Value.Ident];
            // Idents 4, 1 and 3 label the detail button with a description plus the Count of
            // CooperaMgr.GetData for the item's coopera id and wire it to XQClick with that id;
            // ident 2 shows its own Count value instead and disables the button.
            if (item.Value.Ident == 4)
            {
                itemTrans.Find("xqBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CooperationDesc3")) + s.CooperaMgr.GetData(item1.coopera).Count;
                itemTrans.Find("xqBtn").GetComponent<Button>().interactable = true;
                itemTrans.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQClick, item1.coopera);
            }
            else if (item.Value.Ident == 1)
            {
                itemTrans.Find("xqBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CooperationDesc1")) + s.CooperaMgr.GetData(item1.coopera).Count;
                itemTrans.Find("xqBtn").GetComponent<Button>().interactable = true;
                itemTrans.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQClick, item1.coopera);
            }
            else if (item.Value.Ident == 3)
            {
                itemTrans.Find("xqBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CooperationDesc2")) + s.CooperaMgr.GetData(item1.coopera).Count;
                itemTrans.Find("xqBtn").GetComponent<Button>().interactable = true;
                itemTrans.Find("xqBtn").GetComponent<itemBtn>().InitBtn(XQClick, item1.coopera);
            }
            else if (item.Value.Ident == 2)
            {
                itemTrans.Find("xqBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CooperationDesc4")) + item.Value.Count.Value;
                itemTrans.Find("xqBtn").GetComponent<Button>().interactable = false;
            }
            // Only Normal and Upgrade rows add to the upkeep total, and they use the upkeep of
            // the current level; rows being built show 0 upkeep and are not summed.
            if (item.Value.State == BuildState.Normal || item.Value.State == BuildState.Upgrade)
            {
                itemTrans.Find("nameT").GetComponent<Text>().text = item1.name;
                itemTrans.Find("yxT").GetComponent<Text>().text =item1.desc;
                ServiceLevel level = ConfManager.Instance.ServiceLevels[item.Key][item.Value.Level];
                int cost = level.keep_cost;//维护费
                itemTrans.Find("whT").GetComponent<Text>().text= LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(cost);
                upkeep += cost;
                itemTrans.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + item.Value.Level;
                // The upgrade cost line is written here first and overwritten with 0 below when
                // the level is the top one.
                itemTrans.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + DescribeTool.ValueAddUnit(level.next_cost);
                bool isMax = false;
                // A negative next_cost marks the top level. isMax is true exactly when no
                // upgrade is possible.
                if (level.next_cost < 0)
                {
                    isMax = true;
                }
                // Normal rows get a live upgrade button wired to UpgradeClick with the service
                // key; timeT is cleared because a reused row may still show days from an earlier
                // state.
                if (item.Value.State == BuildState.Normal)
                {
                    itemTrans.Find("sjBtn").GetComponent<itemBtn>().InitBtn(UpgradeClick, item.Key);
                    itemTrans.Find("sjBtn").GetComponent<Button>().interactable = true;
                    itemTrans.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc"));
                    itemTrans.Find("sjBtn/timeT").GetComponent<Text>().text = "";
                    if(isMax== true)
                    {
                        itemTrans.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc1"));
                        itemTrans.Find("sjBtn").GetComponent<Button>().interactable = false;
                        itemTrans.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0;
                    }
                }
                else
                {
                    // Upgrade state: the button stays disabled and timeT shows the remaining Days
                    // formatted into the TimeDesc3 text.
                    itemTrans.Find("sjBtn").GetComponent<Button>().interactable = false;
                    itemTrans.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradingDesc"));
                    itemTrans.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), item.Value.Days);
                }
            }
            else if(item.Value.State == BuildState.Build)
            {
                // Rows under construction show level 1, zero upkeep and zero upgrade cost, wrap
                // the description in brackets, disable the upgrade button and show the build's
                // remaining Days.
                itemTrans.Find("nameT").GetComponent<Text>().text = item1.name;
                itemTrans.Find("yxT").GetComponent<Text>().text = "("+item1.desc+")";
                itemTrans.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) +0;
                itemTrans.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + 1;
                itemTrans.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0;
                itemTrans.Find("sjBtn").GetComponent<Button>().interactable = false;
                itemTrans.Find("sjBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BuildDesc3"));
                itemTrans.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), item.Value.Days);
            }

            // i advances for every service whatever its state, so each one takes its own row.
            i++;

            
        }

        // upkeep is the sum of keep_cost over all active services, for example 200 + 350 = 550,
        // formatted with its unit.
        transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) + DescribeTool.ValueAddUnit(upkeep);
    }
    /// <summary>
    /// nData carries the service key set in InitUI. The confirm appears only when the level table
    /// has an entry for the next level, so a click at top level does nothing.
    /// </summary>
    public void UpgradeClick(itemBtn btn)
    {
        int key = (int)btn.nData;
        ServiceData data = StageManager.Instance.School.ServiceMgr.Datas[key];
        ServiceLevel cl = ConfManager.Instance.ServiceLevels[key][data.Level];

        if (ConfManager.Instance.ServiceLevels[key].ContainsKey(data.Level + 1))
        {
            ServiceLevel nl = ConfManager.Instance.ServiceLevels[key][data.Level + 1];
            // The three slots take the upkeep increase, the current upkeep and the new upkeep; for
            // example 200 now and 350 next give 150, 200 and 350.
            string str = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")), DescribeTool.ValueAddUnit(nl.keep_cost - cl.keep_cost),DescribeTool.ValueAddUnit(cl.keep_cost), DescribeTool.ValueAddUnit(nl.keep_cost));
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), str, UpgradeBack, key);
        }

    }
    /// <summary>
    /// Confirm callback carrying the same key. Only ErrorCode.正确 from CanUpgrade lets Upgrade run
    /// and the list redraw; any other code goes to ShowErorrCode and nothing changes.
    /// </summary>
    public void UpgradeBack(itemBtn btn)
    {
        int key = (int)btn.nData;
        ConfigType.ErrorCode e = StageManager.Instance.School.ServiceMgr.Datas[key].CanUpgrade();
        if (e == ConfigType.ErrorCode.正确)
        {
          
            StageManager.Instance.School.ServiceMgr.Datas[key].Upgrade();
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(e);
        }

    }
    /// <summary>
    /// Opens the build popup and fills it with each configured service whose key is not yet in
    /// ServiceMgr.Datas. All rows are hidden first so rows from an earlier opening do not stay
    /// visible.
    /// </summary>
    public void CreatBtn()
    {
        creatServicPanel.gameObject.SetActive(true);
        for (int i = 0; i < creatItemParent.childCount; i++)
        {
            creatItemParent.GetChild(i).gameObject.SetActive(false);
        }


        Dictionary<int, ServiceItem> datas = ConfManager.Instance.ServiceItems;
        int j = 0;
        foreach (KeyValuePair<int, ServiceItem> item in datas)
        {
            // Only keys missing from the owned map are offered, so a service already owned,
            // including one still being built, is not listed again.
            if (!StageManager.Instance.School.ServiceMgr.Datas.ContainsKey(item.Key))
            {
                Transform itemTrans = null;
                // j indexes only the offered services, so skipped ones leave no gaps in the rows.
                if (j < creatItemParent.childCount)
                {
                    itemTrans = creatItemParent.GetChild(j);
                }
                else
                {
                    itemTrans = GameObject.Instantiate(creatItemParent.GetChild(0).gameObject).transform;
                    itemTrans.SetParent(creatItemParent);
                    itemTrans.localScale = new Vector3(1, 1, 1);
                }
                itemTrans.gameObject.SetActive(true);
                itemTrans.Find("nameT").GetComponent<Text>().text = item.Value.name;
                itemTrans.Find("yxT").GetComponent<Text>().text ="("+ item.Value.desc + ")";
                itemTrans.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc1")) + item.Value.build_days;
                itemTrans.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CostDesc")) + DescribeTool.ValueAddUnit(item.Value.build_cost);
                // The build button carries the config key, which ClickCreat and CreatBack then use
                // as the service key.
                itemTrans.Find("Button").GetComponent<itemBtn>().InitBtn(ClickCreat, item.Key);

                j++;
            }

        }

        // j now equals the number of offered services; with none left the popup is closed again
        // and a tip is shown instead.
        if (j < 1)
        {
            creatServicPanel.gameObject.SetActive(false);
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc7")));
        }
    }

    /// <summary>
    /// Shows a confirm quoting the level 1 upkeep the new service will cost and hands the key on to
    /// CreatBack.
    /// </summary>
    public void ClickCreat(itemBtn btn)
    {
        int key = (int)btn.nData;
        ServiceLevel sl = ConfManager.Instance.ServiceLevels[key][1];
        string str = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc24")), DescribeTool.ValueAddUnit(sl.keep_cost));
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), str, CreatBack, key);
    }

    /// <summary>
    /// DoBuild does the check and the build in one call; on success the main list is redrawn so the
    /// new row appears and the popup closes, otherwise the error code is shown and the popup stays
    /// open.
    /// </summary>
    public void CreatBack(itemBtn btn)
    {
        int key = (int)btn.nData;
        ConfigType.ErrorCode code = StageManager.Instance.School.ServiceMgr.DoBuild(key);
        if (code == ConfigType.ErrorCode.正确)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result1Desc")));
            InitUI();
            CloseCreatPanel();
        }
        else
        {
            ConfigType.ShowErorrCode(code);
        }

    }

    public void CloseCreatPanel()
    {
        creatServicPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the partner list for a cooperation kind, where nData holds the kind id. The auto
    /// toggle is shown only when invite is 1 or -1, each with its own label. With no partners the
    /// panel is closed (or not opened) and a tip is shown.
    /// </summary>
    public void XQClick(itemBtn nBtn)
    {
        
        int kindID = (int)nBtn.nData;
        // partners maps each partner id to the relation value shown in its row.
        Dictionary<int, int> partners = StageManager.Instance.School.CooperaMgr.GetData(kindID).Info.Datas;
        CooperaKind kind = ConfManager.Instance.CooperaKinds[kindID];
        if (kind.invite == 1 || kind.invite == -1)
        {
            aiToggle.gameObject.SetActive(true);
            if (kind.invite == 1)
            {
                aiToggle.transform.Find("Label").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AutomaticDesc1")); 
            }
            else if (kind.invite == -1)
            {
                aiToggle.transform.Find("Label").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AutomaticDesc2")); 
            }
            aiToggle.GetComponent<ToggleBtn>().InitBtn(AIToggle,kindID);
            // A stored Auto value of 1 turns the toggle on; any other value turns it off.
            if(StageManager.Instance.School.CooperaMgr.GetData(kindID).Auto.Value== 1)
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

        if (partners.Count < 1)
        {
            // XQClose also redraws the main list through InitUI before hiding the partner panel.
            XQClose();
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc6")));
        }
        else
        {
            xqPanel.gameObject.SetActive(true);

            xqPanel.Find("title").GetComponent<Text>().text = ConfManager.Instance.CooperaKinds[kindID].name;
            // Every partner row is hidden first, then the needed rows are reused or cloned from
            // child 0, as in InitUI.
            for (int i = 0; i < xqParentPanel.childCount; i++)
            {
                xqParentPanel.GetChild(i).gameObject.SetActive(false);
            }
            int j = 0;

            foreach (KeyValuePair<int, int> partner in partners)
            {
                Transform itemTrans = null;
                if (j < xqParentPanel.childCount)
                {
                    itemTrans = xqParentPanel.GetChild(j);
                }
                else
                {
                    itemTrans = GameObject.Instantiate(xqParentPanel.GetChild(0).gameObject).transform;
                    itemTrans.SetParent(xqParentPanel);
                    itemTrans.localScale = new Vector3(1, 1, 1);
                }
                itemTrans.gameObject.SetActive(true);
                CooperaItem t = ConfManager.Instance.CooperaItem1s[partner.Key];
                itemTrans.Find("nameT").GetComponent<Text>().text = t.name ;
                itemTrans.Find("gxT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("RelationDesc")) + ":"  + partner.Value;
                // Both buttons of a row share one CooperationClick holding the listed kind and the
                // partner id, which YQClick and ZZClick read back from nData.
                CooperationClick click = new CooperationClick();
                click.kind = kindID;
                click.xqID = partner.Key;
                // The invite button depends on the partner's own config kind t.kind rather than
                // kindID, and appears only when that kind's invite is positive.
                if (ConfManager.Instance.CooperaKinds[t.kind].invite > 0)
                {
                    itemTrans.Find("yqBtn").GetComponent<itemBtn>().InitBtn(YQClick, click);
                    itemTrans.Find("yqBtn").gameObject.SetActive(true);
                }
                else
                {
                    itemTrans.Find("yqBtn").gameObject.SetActive(false);
                }
                // The end button is wired for every partner, whatever its kind.
                itemTrans.Find("zzBtn").GetComponent<itemBtn>().InitBtn(ZZClick, click);

                j++;
            }
        }
    }
    /// <summary>
    /// Invites the partner (DoInvite schedules its arrival), then redraws the list by calling XQClick with a
    /// temporary itemBtn that carries only the kind.
    /// </summary>
    public void YQClick(itemBtn nBtn)
    {
        CooperationClick click = (CooperationClick)nBtn.nData;
        StageManager.Instance.School.CooperaMgr.GetData(click.kind).DoInvite(click.xqID);
        // The temporary itemBtn only carries nData; XQClick reads nothing else from it.
        itemBtn btn = new itemBtn();
        btn.nData = click.kind;
        XQClick(btn);

    }
    /// <summary>
    /// Ends the cooperation by removing the partner from Info, then redraws; when the last partner
    /// is removed, the redraw closes the list and shows the empty tip.
    /// </summary>
    public void ZZClick(itemBtn nBtn)
    {
        CooperationClick click = (CooperationClick)nBtn.nData;
        StageManager.Instance.School.CooperaMgr.GetData(click.kind).Info.Remove(click.xqID);
        // Same redraw as after an invite, keyed by the kind alone.
        itemBtn btn = new itemBtn();
        btn.nData = click.kind;
        XQClick(btn);
    }
    /// <summary>
    /// The main list is redrawn before the partner list is hidden, so the counts on the detail
    /// buttons reflect invites and removals made there.
    /// </summary>
    public void XQClose()
    {
        InitUI();
        xqPanel.gameObject.SetActive(false);

    }

    /// <summary>
    /// Stores the toggle's current isOn into the Auto value of the kind carried in nData, 1 for on
    /// and 0 for off, which XQClick reads back the next time the list opens.
    /// </summary>
    public void AIToggle(ToggleBtn toggleBtn)
    {
        Debug.LogError("对外开放:" + aiToggle.isOn);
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
}
