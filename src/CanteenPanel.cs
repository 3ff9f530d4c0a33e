/*
 * Drives the canteen screen. InitUI reads every canteen record from the school's canteen manager
 * and fills the self-run and contracted blocks with level, upkeep, popularity and upgrade cost
 * from config, then wires each upgrade button. An upgrade goes from UpgradeClick to a confirmation
 * tip to UpgradeBack, which checks CanUpgrade before calling Upgrade. Changing the profit dropdown
 * writes the new rate back to the self-run record. ShowCanteen opens the tenant list for the
 * contracted canteen, and zzBtn removes a tenant and redraws that list. Handlers that change data
 * end by redrawing, so the screen is rebuilt from the data rather than patched.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

public class CanteenPanel : FormControl
{
    /// <summary>
    /// 自营
    /// </summary>
    public Transform selfSupport;
    /// <summary>
    /// 承包
    /// </summary>
    public Transform contractSupport;
    /// <summary>
    /// 商家
    /// </summary>
    public Transform listPanel;
    /// <summary>
    /// Parent of the tenant rows. Its first child is the template cloned when more rows are needed,
    /// so it must keep at least one child.
    /// </summary>
    public Transform itemParent;


    void Awake()
    {
        // Fills the help text once, when the component wakes, independent of any canteen data.
        transform.Find("desc").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CanteenHelpDesc"));
    }
    public void InitUI()
    {
        var datas = (StageManager.Instance.School.CanteenMgr.Datas);
        // Only the self-run and contracted kinds are expected. Extra records are logged here but
        // still processed, and each one is drawn into whichever block its id matches.
        if (datas.Count > 2)
        {
            Debug.LogError("~~~~食堂类型数量有错，只能有两个!");
        }
        // Sums keep_cost over all canteens for the total shown at the end; levels costing 200 and
        // 300 give 500.
        int upkeep = 0;//维护费
        foreach (var item in datas)
        {
           
            CanteenData d = item.Value;
            CanteenItem conf = ConfManager.Instance.CanteenItems[d.Ident];//食堂
            // Level config is looked up by the record's dictionary key, not by conf.id, so the two
            // must agree.
            CanteenLevel confLevel = ConfManager.Instance.CanteenLevels[item.Key][d.Level];//食堂等级
            int keep = confLevel.keep_cost;
            upkeep += keep;
           

            Transform btn = null;
            bool isMax = false;
            // A negative next_cost marks the top level. The cost is then shown as 0, and the
            // upgrade button is disabled further down.
            if (confLevel.next_cost < 0)
            {
                isMax = true;
            }
            //自营
            if (conf.id == (int)CanteenIdent.自营食堂)
            {
                selfSupport.Find("nameT").GetComponent<Text>().text = conf.name;
                if (isMax)
                {
                    selfSupport.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost"))+ 0.ToString();
                }
                else
                {
                    selfSupport.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost"))+ DescribeTool.ValueAddUnit(confLevel.next_cost);
                }
                
                selfSupport.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(keep);
                selfSupport.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + d.Popular.Intv.ToString();
                selfSupport.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + d.Level.ToString();
                btn = selfSupport.Find("sjBtn");


                var rates = ConfManager.Instance.CanteenRates;

                List<Dropdown.OptionData> nDropList = new List<Dropdown.OptionData>();

                Dropdown nDropdown = selfSupport.Find("Dropdown").GetComponent<Dropdown>();

                // Adds one option per configured rate in enumeration order, so an option's index
                // is the rate's position in CanteenRates.
                foreach (var rate in rates)
                {
                    Dropdown.OptionData option = new Dropdown.OptionData();
                    option.text = rate.Value.percent + "%";
                    nDropList.Add(option);
                }

               
                // Listeners are removed before the options and value change. Setting
                // Dropdown.value fires onValueChanged, and DropdownChange itself calls InitUI, so
                // keeping the listener would loop.
                nDropdown.onValueChanged.RemoveAllListeners();
                nDropdown.ClearOptions();
                nDropdown.AddOptions(nDropList);
                int profit = StageManager.Instance.School.CanteenMgr.Datas[(int)CanteenIdent.自营食堂].Profit.Value;
               
                // Profit is stored 1-based while the dropdown index is 0-based; a stored profit of
                // 3 selects the third option. DropdownChange applies the reverse +1.
                nDropdown.value =profit-1;
                nDropdown.onValueChanged.AddListener(DropdownChange);
            }
            //承包
            else if (conf.id == (int)CanteenIdent.招商食堂)
            {
                contractSupport.Find("nameT").GetComponent<Text>().text = conf.name;
                contractSupport.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + DescribeTool.ValueAddUnit(confLevel.next_cost);
                if (isMax)
                {
                    contractSupport.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0.ToString();
                }
                else
                {
                    contractSupport.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + DescribeTool.ValueAddUnit(confLevel.next_cost);
                    
                }
                contractSupport.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(keep);
                contractSupport.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + d.Popular.Intv.ToString();
                contractSupport.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + d.Level.ToString();
                contractSupport.Find("sjT").GetComponent<Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("BusinessNumber")) + d.ShopCount.ToString();
                contractSupport.Find("yzT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MonthlyRent"))+ DescribeTool.ValueAddUnit(d.TotalRent);
                btn = contractSupport.Find("sjBtn");
            }
            else
            {
                Debug.LogError("~~~~食堂类型有错，只能是1和2!");
            }
            if (btn != null)
            {
                // Only a canteen in the Normal state can be upgraded. Any other state is shown as
                // an upgrade in progress, with the button disabled and the remaining days taken
                // from d.Days.
                if (d.State == BuildState.Normal)
                {
                    // The record's key travels with the button so UpgradeClick knows which canteen
                    // was pressed.
                    btn.GetComponent<itemBtn>().InitBtn(UpgradeClick, item.Key);
                    btn.GetComponent<Button>().interactable = true;
                    btn.Find("Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc"));
                    btn.Find("timeT").GetComponent<Text>().text = "";
                    if (isMax)
                    {
                        btn.Find("Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc1"));
                        btn.GetComponent<Button>().interactable = false;
                    }
                }
                else
                {
                    btn.GetComponent<Button>().interactable = false;
                    btn.Find("Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradingDesc"));
                    btn.Find("timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), d.Days);
                }
            }
        }


        transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) + DescribeTool.ValueAddUnit(upkeep);

        // Total profit comes from the manager's GetProfit, not from the per-canteen values drawn
        // above.
        transform.Find("profitText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ProfitDesc1")) +  DescribeTool.ValueAddUnit(StageManager.Instance.School.CanteenMgr.GetProfit());
    }
    #region 升级按钮

    /// <summary>
    /// Asks for confirmation before upgrading. The tip shows the rise in upkeep, then the current
    /// and next upkeep; keep_cost going from 200 to 350 shows 150, 200 and 350. If config has no
    /// entry for the next level, nothing happens.
    /// </summary>
    public void UpgradeClick(itemBtn btn)
    {
        int key = (int)btn.nData;
        CanteenData d = StageManager.Instance.School.CanteenMgr.Datas[key];
       
        CanteenLevel conf = ConfManager.Instance.CanteenLevels[key][d.Level];
        
        if (ConfManager.Instance.CanteenLevels[key].ContainsKey(d.Level+1))
        {
            CanteenLevel confnext = ConfManager.Instance.CanteenLevels[key][d.Level + 1];

            string desc = string.Format( LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")), DescribeTool.ValueAddUnit(confnext.keep_cost - conf.keep_cost), DescribeTool.ValueAddUnit(conf.keep_cost), DescribeTool.ValueAddUnit(confnext.keep_cost));
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), desc, UpgradeBack, key);
        }
       
    }

    /// <summary>
    /// Confirmation callback. nData is cast back to the canteen key that UpgradeClick passed to the
    /// tip. CanUpgrade is checked so the upgrade still passes the manager's own rules. On success
    /// the whole panel is redrawn; otherwise the error code is shown.
    /// </summary>
    public void UpgradeBack(itemBtn btnData)
    {
        int key = (int)btnData.nData;
        var error = StageManager.Instance.School.CanteenMgr.Datas[key].CanUpgrade();
        if (error == ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.CanteenMgr.Datas[key].Upgrade();
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(error);
        }
    }
    #endregion

    #region 承包
    /// <summary>
    /// Reads the dropdown's current value rather than the argument. It writes value+1 back as the
    /// profit rate only when that differs from the stored rate, so index 1 stores 2. The panel is
    /// redrawn either way.
    /// </summary>
    public void DropdownChange(int value)
    {
        Dropdown nDropdown = selfSupport.Find("Dropdown").GetComponent<Dropdown>();
      
        int profit = StageManager.Instance.School.CanteenMgr.Datas[(int)CanteenIdent.自营食堂].Profit.Value;
        if (nDropdown.value+1 != profit)
        {
            StageManager.Instance.School.CanteenMgr.Datas[(int)CanteenIdent.自营食堂].Profit.Update( (nDropdown.value + 1));
        }
        InitUI();
    }

    /// <summary>
    /// Redraws the main panel first, then opens the tenant list for the contracted canteen.
    /// </summary>
    public void ShowCanteen()
    {
        InitUI();
        listPanel.gameObject.SetActive(true);
        var canteenData = StageManager.Instance.School.CanteenMgr.Datas[(int)CanteenIdent.招商食堂];
        var nShops = canteenData.Shops;

        //隐藏子物体
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        //租金排序

        List<int> dataList = new List<int>(nShops.Keys);
        // Orders tenant ids by rent, highest first; with rents of 300 and 500, the 500 tenant
        // comes first.
        dataList.Sort((x1, x2) => { return nShops[x1] <= nShops[x2] ? 1 : -1; });

        int index = 0;
        for (int i = 0; i < dataList.Count; i++)
        {
            Transform item = null;
            int id = dataList[i];
            int rent = nShops[id];
            // Existing rows are reused by position, and only when they run out is the first row
            // cloned.
            if (index < itemParent.childCount)
            {
                item = itemParent.GetChild(index);
            }
            else
            {
                item = Instantiate(itemParent.GetChild(0).gameObject).transform;
                item.SetParent(itemParent);
                // SetParent keeps the clone's world scale by default, so the local scale is reset
                // to 1 to match the other rows.
                item.localScale = new Vector3(1,1,1);
            }
            item.gameObject.SetActive(true);
            var canteenShops = ConfManager.Instance.CanteenShops[id];
            item.Find("nameT").GetComponent<Text>().text = canteenShops.name;
            item.Find("rentT").GetComponent<Text>().text =LanguageTool.Get(ConfManager.Instance.GetShowDesc("MonthlyRent")) + rent.ToString();
            item.Find("Button").gameObject.SetActive(true);
            // The tenant id rides on the button so that zzBtn can remove that tenant.
            item.Find("Button").GetComponent<itemBtn>().InitBtn(zzBtn, id);
            index++;
        }
        // When config lists more shop kinds than tenants shown, one extra row without a button is
        // added as a vacancy notice; 5 shop kinds and 3 tenants add one row.
        if (ConfManager.Instance.CanteenShops.Count > index)
        {
            Transform item = null;
            if (index < itemParent.childCount)
            {
                item = itemParent.GetChild(index);
            }
            else
            {
                item = Instantiate(itemParent.GetChild(0).gameObject).transform;
                item.SetParent(itemParent);
                item.localScale = new Vector3(1, 1, 1);
            }
            item.gameObject.SetActive(true);
            item.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("attractDesc"));
            item.Find("rentT").GetComponent<Text>().text ="";
            item.Find("Button").gameObject.SetActive(false);
           
        }
    }

    /// <summary>
    /// Removes the tenant whose id the row's button carried from the contracted canteen, then
    /// rebuilds the list, which also refreshes the main panel.
    /// </summary>
    public void zzBtn(itemBtn nBtn)
    {

        int key =(int)nBtn.nData; 
        StageManager.Instance.School.CanteenMgr.Datas[(int)CanteenIdent.招商食堂].DelShop(key);
      
        ShowCanteen();

    }
    #endregion

    /// <summary>
    /// Hides only the tenant list; the main panel stays as drawn.
    /// </summary>
    public void CloseCanteen()
    {
        listPanel.gameObject.SetActive(false);
    }
}
