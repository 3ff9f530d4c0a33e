/*
 * Builds the sports-venue screen. It has two lists: the school's stadiums, each showing level,
 * upkeep, popularity and an upgrade button, and a creation sub-panel offering each configured
 * stadium type the school does not yet own. Both lists reuse the child rows under their parent and
 * clone the first child when more rows are needed, so each parent needs at least one template
 * child. Row buttons carry a stadium ident through itemBtn. A click opens a two-button TipsPanel
 * confirmation, whose callback (CreatBack or UpgradeBack) acts through StadiumMgr and redraws with
 * InitUI. The AI toggle and StadiumMgr.Open are kept in step as 1 or 0.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Data;
using SchoolMaster.Conf;
using UnityEngine.UI;
using SchoolMaster;


public class SportVenuePanel : FormControl
{
    /// <summary>
    /// InitUI sets this toggle from StadiumMgr.Open, and AIToggle writes StadiumMgr.Open back from
    /// it.
    /// </summary>
    public Toggle aiToggle;//是否开启AI自动加场馆
    /// <summary>
    /// Holds one row per owned stadium; its first child is the template cloned when InitUI needs
    /// more rows than exist.
    /// </summary>
    public Transform itemParent;
    /// <summary>
    /// Shown by CreatBtn, and hidden after a successful build, by CloseCreatVenue, or when no
    /// stadium type is left to offer.
    /// </summary>
    public Transform creatVenuePanel;
    /// <summary>
    /// Holds one row per buildable stadium type; its first child is the template cloned when more
    /// rows are needed.
    /// </summary>
    public Transform creatItemParent;

    private void Awake()
    {
        // The help text is set once, when the panel wakes, from the localized StadiumHelpDesc
        // entry.
        transform.Find("desc").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("StadiumHelpDesc"));
    }

    //点击创建按钮 打开创建面板
    public void CreatBtn()
    {
        Debug.LogError("创建场馆");
        creatVenuePanel.gameObject.SetActive(true);
        // Every row is hidden first, so rows left over from an earlier opening stay hidden unless
        // the loop below refills them.
        for (int i = 0; i < creatItemParent.childCount; i++)
        {
            creatItemParent.GetChild(i).gameObject.SetActive(false);
        }
        Dictionary<int, StadiumItem> dict = ConfManager.Instance.StadiumItems;
        int index = 0;
        foreach (KeyValuePair<int, StadiumItem> item in dict)
        {
            // StadiumMgr.Datas and StadiumItems share the same ident keys, so only unowned types
            // are offered. Example: with 3 configured types and 1 owned, index ends at 2.
            if (!StageManager.Instance.School.StadiumMgr.Datas.ContainsKey(item.Key))
            {
                Transform obj = null;
                // Existing rows are reused while index is in range; past that, child 0 is cloned
                // and its local scale reset to 1 after reparenting.
                if (index < creatItemParent.childCount)
                {
                   obj = creatItemParent.GetChild(index);
                }
                else
                {
                    obj = GameObject.Instantiate(creatItemParent.GetChild(0).gameObject).transform;
                    obj.SetParent(creatItemParent);
                    obj.localScale = new Vector3(1, 1, 1);
                }
                obj.gameObject.SetActive(true);
                obj.Find("nameT").GetComponent<Text>().text = item.Value.name;
                obj.Find("yxT").GetComponent<Text>().text = "("+item.Value.desc+")";
                obj.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc1")) + item.Value.build_days;
                obj.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CostDesc")) + DescribeTool.ValueAddUnit(item.Value.build_cost);
                // The ident is stored on the button so that ClickCreat can read it back from
                // nData.
                obj.Find("Button").GetComponent<itemBtn>().InitBtn(ClickCreat, item.Key);

                index++;
            }
        }
        // An index of 0 means every configured type is already owned, so the sub-panel closes
        // again and a tip is shown instead.
        if(index<1)
        {
            creatVenuePanel.gameObject.SetActive(false);
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc7")));

        }
    }

    //自动创建触发事件
    public void AIToggle()
    {
        if (aiToggle.isOn)
        {
            // Open is stored as an int: 1 for on, 0 for off.
            StageManager.Instance.School.StadiumMgr.Open.Value = 1;
        }
        else
        {
            StageManager.Instance.School.StadiumMgr.Open.Value = 0;
        }
    }

    //刷新UI
    public void InitUI()
    {
        Dictionary<int, StadiumData> dict = StageManager.Instance.School.StadiumMgr.Datas;
        //初始化AI开关
        if (StageManager.Instance.School.StadiumMgr.Open.Value ==1)
        {
            aiToggle.isOn = true;
        }
        else
        {
            aiToggle.isOn = false;
        }
        int index = 0;
        // Sums keep_cost over stadiums in the Normal or Upgrade state; a stadium still in Build
        // adds nothing and shows 0 upkeep.
        int upKeep = 0;
        foreach (KeyValuePair<int, StadiumData> item in dict)
        {
            Transform obj = null;
            if (index < itemParent.childCount)
            {
                 obj = itemParent.GetChild(index);
            }
            else
            {
                obj = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                obj.SetParent(itemParent);
                obj.localScale = new Vector3(1, 1, 1);
            }
            obj.gameObject.SetActive(true);
            // Config is looked up by the stadium's Ident; the dictionary indexer throws if that
            // ident has no entry.
            StadiumItem stadiumItem= ConfManager.Instance.StadiumItems[item.Value.Ident];
            // A stadium under construction shows level 1 and zero costs, with its button disabled
            // and its remaining Days on the button.
            if (item.Value.State == BuildState.Build)
            {
                obj.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc"))+"1"; ;
                obj.Find("nameT").GetComponent<Text>().text = stadiumItem.name;
                obj.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + "0";
                obj.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + "0";
                obj.Find("yxT").GetComponent<Text>().text = stadiumItem.desc;
                obj.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + "0";
                obj.Find("Button").GetComponent<Button>().interactable = false;

                obj.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BuildDesc"));
                obj.Find("Button/timeT").GetComponent<Text>().text =string.Format( LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")),item.Value.Days);
            }
            else if(item.Value.State == BuildState.Normal || item.Value.State == BuildState.Upgrade)
            {
                // Level config is keyed first by the Datas key, then by the current level, and
                // both entries must exist.
                StadiumLevel stadiumLevel = ConfManager.Instance.StadiumLevels[item.Key][item.Value.Level];
                obj.Find("nameT").GetComponent<Text>().text = stadiumItem.name;
                obj.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + item.Value.Level;
                obj.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + DescribeTool.ValueAddUnit(stadiumLevel.next_cost);
                upKeep += stadiumLevel.keep_cost;
                obj.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(stadiumLevel.keep_cost); 
                obj.Find("yxT").GetComponent<Text>().text = stadiumItem.desc;
                obj.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + item.Value.Popular.Intv;

                bool shangX = false;
                // A negative next_cost marks the top level. The row then shows UpgradeDesc1 with a
                // disabled button and an upgrade cost of 0.
                if (stadiumLevel.next_cost <0)
                {
                    shangX = true;
                }
           

                // Only the Normal state gets a clickable upgrade button; the Upgrade state shows
                // UpgradingDesc and the remaining days.
                if (item.Value.State == BuildState.Normal)
                {
                    obj.Find("Button").GetComponent<itemBtn>().InitBtn(UpgradeClick,item.Key);
                    obj.Find("Button").GetComponent<Button>().interactable = true;
                    obj.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc"));
                    obj.Find("Button/timeT").GetComponent<Text>().text ="";
                    if (shangX)
                    {
                        obj.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc1"));
                        obj.Find("Button").GetComponent<Button>().interactable = false;
                        obj.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0;
                    }
                }
                else
                {
                    obj.Find("Button").GetComponent<Button>().interactable = false;
                    obj.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradingDesc"));
                    obj.Find("Button/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), item.Value.Days);
                }
            }
            // The running total is written on every pass, so it shows the full sum after the last
            // row. Example: keep costs 100 and 250 give 350.
            transform.Find("UpkeepText").GetComponent<Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc"))+DescribeTool.ValueAddUnit( upKeep);
            index++;
        }
    }

    //点击创建按钮
    public void ClickCreat(itemBtn btn)
    {
        // nData holds the ident passed to InitBtn in CreatBtn.
        int ident = (int)btn.nData;

        // The level-1 config supplies the upkeep a new stadium will cost; the type must have a
        // level-1 entry.
        StadiumLevel stadiumLevel = ConfManager.Instance.StadiumLevels[ident][1];

        string desc = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc24")), DescribeTool.ValueAddUnit(stadiumLevel.keep_cost));
        // The ident is handed to the confirmation so that CreatBack receives it in btn.nData.
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), desc, CreatBack, ident);
    }

    //建造触发事件
    public void CreatBack(itemBtn btn)
    {
        int ident = (int)btn.nData;
        ConfigType.ErrorCode result = StageManager.Instance.School.StadiumMgr.DoBuild(ident);
        // Only ErrorCode.正确 counts as success; any other code is shown through ShowErorrCode.
        if (result == ConfigType.ErrorCode.正确)
        {
            // On success the creation list is rebuilt, with the new type now in Datas, the owned
            // list is redrawn, and the sub-panel is hidden.
            CreatBtn();
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result1Desc")));
            InitUI();
            creatVenuePanel.gameObject.SetActive(false);
        }
        else
        {
            ConfigType.ShowErorrCode(result);
        }
    }

    //点击升级按钮  


    public void UpgradeClick(itemBtn btn)
    {
        int ident = (int)btn.nData;
        StadiumData data= StageManager.Instance.School.StadiumMgr.Datas[ident];
        // Current-level config is needed for the upkeep comparison shown in the confirmation.
        StadiumLevel level = ConfManager.Instance.StadiumLevels[ident][data.Level];

        // Without a next-level entry no dialog opens and the click does nothing.
        if (ConfManager.Instance.StadiumLevels[ident].ContainsKey(data.Level + 1))
        {
            StadiumLevel nextLevel = ConfManager.Instance.StadiumLevels[ident][data.Level + 1];

            // The format arguments are the upkeep increase, the current upkeep and the next
            // upkeep. Example: 100 to 160 gives 60, 100, 160.
            string desc = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")), DescribeTool.ValueAddUnit(nextLevel.keep_cost - level.keep_cost), DescribeTool.ValueAddUnit(level.keep_cost), DescribeTool.ValueAddUnit(nextLevel.keep_cost));
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), desc, UpgradeBack, ident);
        }
       
    }

    //升级触发事件
    public void UpgradeBack(itemBtn btn)
    {
        int ident = (int)btn.nData;
        // CanUpgrade is checked at confirmation time, and Upgrade runs only when it returns 正确.
        ConfigType.ErrorCode result = StageManager.Instance.School.StadiumMgr.Datas[ident].CanUpgrade();
        if (result == ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.StadiumMgr.Datas[ident].Upgrade();
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(result);
        }
    }
    //关闭创建场馆
    public void CloseCreatVenue()
    {
        creatVenuePanel.gameObject.SetActive(false);
    }
}
