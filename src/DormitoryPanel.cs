/*
 * Shows one row per dormitory record and lets the player configure, extend or upgrade each one.
 * InitUI fills each row from the record and its level config and binds the row's buttons to this
 * panel's handlers with per-row data. The extend flow starts in Extension, which stores an
 * ExtendData in nExtendData. The slider, input field and confirm handlers then read that field
 * until ExtendCloseClick clears it, so they only work after Extension has run. Upgrade opens a
 * confirm dialog whose callback, UpgradeBack, checks and applies the level change. Every
 * successful change ends by calling InitUI again so the rows show the new state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

//宿舍界面
public class DormitoryPanel : FormControl
{
    /// <summary>
    /// Holds the dormitory rows; its first child is cloned when there are more records than rows,
    /// so it needs at least one child.
    /// </summary>
    public Transform itemParent;
    //拓建界面
    public Transform extendPanel;
    public Slider extendSlider;

    //调配
    public Transform allocatedPanel;
    public Transform deployParent;

     /// <summary>
     /// Row data for the extend dialog that is open; it is null before Extension runs and after
     /// ExtendCloseClick.
     /// </summary>
     ExtendData nExtendData;

    void Awake()
    {

        transform.Find("desc").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("DormtryHelpDesc"));

    }

    /// <summary>
    /// Fills one row per entry of DormtryMgr.Datas, in dictionary order, and adds up each row's
    /// maintenance for the total at the bottom. Rows are reused by position, and new ones are
    /// cloned from the first child.
    /// </summary>
    public void InitUI()
    {
        var tempDic = StageManager.Instance.School.DormtryMgr.Datas;
        int index = 0;
        int upkeepCost = 0;
        foreach(var tDormtryData in tempDic)
        {
            Transform tableTransform=null;
            if (index<itemParent.childCount)
            {
                tableTransform = itemParent.GetChild(index);
            }
            else
            {
                tableTransform = Instantiate(itemParent.GetChild(0).gameObject).transform;
                tableTransform.SetParent(itemParent);
                tableTransform.localScale = Vector3.one;
            }

            tableTransform.gameObject.SetActive(true);

            var tDormtryItem = ConfManager.Instance.DormtryItems[tDormtryData.Value.Ident];



            //设置名字
            tableTransform.Find("nameT").GetComponent<Text>().text = tDormtryItem.name;
            //设置运行信息
            tableTransform.Find("yxT").GetComponent<Text>().text = "("+tDormtryItem.desc+")";
            //等级
            tableTransform.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + tDormtryData.Value.Level;
            int expend_limit = tDormtryItem.expend_limit;
            int nCount = 0;
            // The record keyed 1 is compared with the student count and every other record with
            // the teacher count.
            if (tDormtryData.Key==1)
            {
                nCount = StageManager.Instance.School.CollegeMgr.GetStuCount();
            }
            else
            {
                nCount = StageManager.Instance.School.CollegeMgr.GetTchCount();
            }

            // When occupants exceed capacity, the CapacityDesc1 format is used instead; for
            // example, capacity 100 with 120 students takes that branch.
            if (nCount<=tDormtryData.Value.Capacity)
            {
                tableTransform.Find("rlT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CapacityDesc")) + ":"+DescribeTool.ValueAddUnit(tDormtryData.Value.Capacity);
            }
            else
            {
                tableTransform.Find("rlT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("CapacityDesc1")), 
                    DescribeTool.ValueAddUnit( tDormtryData.Value.Capacity));
            }

            DormtryLevel tempLevel = ConfManager.Instance.DormtryLevels[tDormtryData.Value.Ident][tDormtryData.Value.Level];
            //查看维护费用
            int keepCost = tempLevel.keep_cost * tDormtryData.Value.Capacity;
            tableTransform.Find("whT").GetComponent<Text>().text
                = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(keepCost);

            // The configure button carries this level's list of info ids, which ShowToConfigure
            // later reads back.
            tableTransform.Find("pzBtn").GetComponent<itemBtn>().InitBtn(ShowToConfigure, tempLevel.infos);
            tableTransform.Find("pzBtn/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("DicConfigureDesc"));

           

            DormtryLevel tempConf = ConfManager.Instance.DormtryLevels[tDormtryData.Value.Ident][tDormtryData.Value.Level];
            upkeepCost += keepCost;
            //是否不能升级
            bool isNotUpLevel = false;
            // A negative next_cost marks a level that cannot be upgraded: the cost shows 0 and the
            // upgrade button is disabled further down. Otherwise the cost is per bed times
            // capacity.
            if (tempConf.next_cost<0)
            {
                tableTransform.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0;
                isNotUpLevel = true;
            }
            else
            {
                tableTransform.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + DescribeTool.ValueAddUnit(tempConf.next_cost*tDormtryData.Value.Capacity);
            }

            //设置拓建功能
            var tempData1 = new ExtendData();
            tempData1.id = tDormtryData.Key;
            // The extend maximum is the number of beds the current money can buy, capped by
            // expend_limit. For example, money 1000 with expend_cost 300 gives 3, so a limit of 5
            // leaves 3 and a limit of 2 leaves 2.
            var tempCount = StageManager.Instance.School.Attr.Money.Value / tempConf.expend_cost;
            tempData1.nDormtryLevel = tempLevel;
            if (tempCount < expend_limit)
            {
                tempData1.maxNumber = (int)tempCount;
            }else
            {
                tempData1.maxNumber = expend_limit;
            }

            bool isNormalPanel = true;
            // While the record is extending, kjBtn shows the remaining days and is not rebound to
            // a handler; the button is disabled below.
            if (tDormtryData.Value.State== BuildState.Expend)
            {
                isNormalPanel = false;
                tableTransform.Find("kjBtn/Text").GetComponent<Text>().text =
           LanguageTool.Get(ConfManager.Instance.GetShowDesc("ExtensionDesc1"));
                tableTransform.Find("kjBtn/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), 
                    tDormtryData.Value.Days);
            }
            else
            {
                isNormalPanel = true;
                tableTransform.Find("kjBtn").GetComponent<itemBtn>().InitBtn(Extension, tempData1);
                tableTransform.Find("kjBtn/Text").GetComponent<Text>().text =
           LanguageTool.Get(ConfManager.Instance.GetShowDesc("ExtensionDesc"));
                tableTransform.Find("kjBtn/timeT").GetComponent<Text>().text = "";
            }

            // Upgrading works like extending, and the two flags combine: if either job is running,
            // both buttons are disabled.
            if (tDormtryData.Value.State==BuildState.Upgrade)
            {
                isNormalPanel = false;
                tableTransform.Find("sjBtn/Text").GetComponent<Text>().text =
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradingDesc"));
                tableTransform.Find("sjBtn/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")),
                    tDormtryData.Value.Days);
            }
            else
            {
                tableTransform.Find("sjBtn").GetComponent<itemBtn>().InitBtn(Upgrade, tDormtryData.Key);
                tableTransform.Find("sjBtn/Text").GetComponent<Text>().text =
            LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc"));
                tableTransform.Find("sjBtn/timeT").GetComponent<Text>().text = "";
            }

            // In the idle state, extend is always enabled, and upgrade is enabled only when a next
            // level exists.
            if (isNormalPanel)
            {
                if (isNotUpLevel)
                {
                    tableTransform.Find("sjBtn").GetComponent<Button>().interactable = false;
                    tableTransform.Find("sjBtn/Text").GetComponent<Text>().text =
                    LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc1"));
                }
                else
                {
                    tableTransform.Find("sjBtn").GetComponent<Button>().interactable = true;
                }
                tableTransform.Find("kjBtn").GetComponent<Button>().interactable = true;
            }else
            {
                tableTransform.Find("sjBtn").GetComponent<Button>().interactable = false;
                tableTransform.Find("kjBtn").GetComponent<Button>().interactable = false;
            }
            index++;
        }
        // Shows the total upkeep of all dormitories summed in the loop.
        transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) + DescribeTool.ValueAddUnit(upkeepCost);
    }

    /// <summary>
    /// 调配宿舍
    /// </summary>
    /// <param name="btn"></param>
    public void ShowToConfigure(itemBtn btn)
    {
        Debug.LogError("当前配置！");
        List<int> temp = (List<int>)btn.nData;
        allocatedPanel.gameObject.SetActive(true);
        for (int i = 0; i <deployParent.childCount;i++)
        {
            deployParent.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0;i< temp.Count; i++)
        {
            int nId = temp[i];
            Transform tempTrans = null;
            if (i< deployParent.childCount)
            {
                tempTrans = deployParent.GetChild(i);
            }else
            {
                tempTrans = Instantiate(deployParent.GetChild(0).gameObject).transform;
                tempTrans.SetParent(deployParent);
                tempTrans.localScale = Vector3.one;
            }
            tempTrans.gameObject.SetActive(true);
            var tempInfo = ConfManager.Instance.DormtryInfos[nId];
            tempTrans.Find("nameT").GetComponent<Text>().text = tempInfo.name;
        }
    }
    /// <summary>
    /// 关闭调配界面
    /// </summary>
    public void CloseToconfigure()
    {
        allocatedPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 拓建
    /// </summary>
    public void Extension(itemBtn btn)
    {
        nExtendData = (ExtendData)btn.nData;
        extendPanel.Find("YesBtn").GetComponent<itemBtn>().InitBtn(ExtendClick, null);
        extendPanel.gameObject.SetActive(true);
        extendSlider.value = 0;
        extendSlider.GetComponent<Slider>().maxValue = nExtendData.maxNumber;
        extendPanel.Find("InputField").GetComponent<ItemInput>().InitInput(InputEnd, nExtendData.maxNumber);
        ExtendSliderChange();
    }

    public void InputEnd(ItemInput nInput)
    {
        var nMaxValue = (int)nInput.nData;
        var mSlider = extendSlider.GetComponent<Slider>();
        // Empty input is ignored; a lone sign counts as 0 and a number too long for int is still capped.
        if (extendPanel.Find("InputField").GetComponent<InputField>().text!= "")
        {
            long input;
            long.TryParse(extendPanel.Find("InputField").GetComponent<InputField>().text, out input);
            if (input > mSlider.maxValue)
            {
                input = (long)mSlider.maxValue;
            }
            // Unity's Slider also clamps the value to its range, so a negative entry ends at the
            // slider minimum.
            mSlider.value = input;
            nInput.transform.GetComponent<InputField>().text = null;
        }
    }

    public void ExtendSliderChange()
    {
        int i = (int)extendSlider.GetComponent<Slider>().value;
        extendPanel.Find("NumberT").GetComponent<Text>().text
            = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ExtensionDesc"))+":" +i + "/" + nExtendData.maxNumber;

        // Days round up: if expend_days is fractional, 0.5 days × 3 beds = 1.5 gives 2.
        int cost_days = Mathf.CeilToInt(nExtendData.nDormtryLevel.expend_days * i);
        int expend_cost = nExtendData.nDormtryLevel.expend_cost * i;
        // This is the extra upkeep the new beds would add.
        int keep_cost = nExtendData.nDormtryLevel.keep_cost * i;
        extendPanel.Find("consumeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("BuildDesc4")),
            DescribeTool.ValueAddUnit(expend_cost), DescribeTool.ValueAddUnit(cost_days), DescribeTool.ValueAddUnit(keep_cost));
       


    }

    public void ExtendClick(itemBtn btn)
    {
        int i = (int)extendSlider.GetComponent<Slider>().value;
        if (i==0)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc8")));
            return;
        }
        ConfigType.ErrorCode nReturn = StageManager.Instance.School.DormtryMgr.Datas[nExtendData.id].CanExpend(i);
        if (nReturn == ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.DormtryMgr.Datas[nExtendData.id].Expend(i);
            // The rows are rebuilt before the dialog closes, and closing also clears nExtendData,
            // which this method has finished reading by then.
            InitUI();
            ExtendCloseClick();
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
        }
        else
        {
            // On failure the dialog stays open and the error code's message is shown.
            ConfigType.ShowErorrCode(nReturn);
        }
    }
    public void ExtendCloseClick()
    {
        nExtendData = null;
        extendPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="btn"></param>
    public void Upgrade(itemBtn btn)
    {
        int id = (int)btn.nData;
        var temp = StageManager.Instance.School.DormtryMgr.Datas[id];
        var tempInfo = ConfManager.Instance.DormtryLevels[id][temp.Level];
        if (ConfManager.Instance.DormtryLevels[id].ContainsKey(temp.Level + 1))
        {
            DormtryLevel tempLevel1 = ConfManager.Instance.DormtryLevels[id][temp.Level + 1];
            // The prompt shows the dormitory's upkeep increase, then its old and new upkeep, as its row
            // shows it (per-bed upkeep × capacity).
            string nTips = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")), DescribeTool.ValueAddUnit((tempLevel1.keep_cost - tempInfo.keep_cost) * temp.Capacity),
                              DescribeTool.ValueAddUnit(tempInfo.keep_cost * temp.Capacity),
                              DescribeTool.ValueAddUnit(tempLevel1.keep_cost * temp.Capacity));
            // The dormitory key is passed through the dialog so UpgradeBack knows which record to
            // upgrade.
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), nTips,
                                UpgradeBack, id);
        }
    }

    public void UpgradeBack(itemBtn btn)
    {
        int id = (int)btn.nData;
        ConfigType.ErrorCode nReturn = StageManager.Instance.School.DormtryMgr.Datas[id].CanUpgrade();
        if (nReturn==ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.DormtryMgr.Datas[id].Upgrade();
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
            InitUI();
        }else
        {
            ConfigType.ShowErorrCode(nReturn);
        }
        
    }
}

/// <summary>
/// Data carried by an extend button: the dormitory key, the most beds that can be bought, and the
/// level config whose per-bed costs ExtendSliderChange multiplies.
/// </summary>
public class ExtendData
{
    public int id;
    public int maxNumber;
    public DormtryLevel nDormtryLevel;
}
