/*
 * Lists the school's libraries with level, books, upkeep, popularity and an upgrade button, and
 * opens a second panel for building new ones. InitUI fills rows from LibraryMgr.Datas and the
 * library config tables, reusing existing child rows and cloning the first when more are needed.
 * CreatBtn does the same for buildable entries. Clicks arrive through itemBtn with the library
 * ident in nData. UpgradeClick and ClickCreat open a two-button TipsPanel confirmation, and
 * UpgradeBack and CreatBack perform the action, show any error code and refresh the lists.
 */
using UnityEngine.UI;
using UnityEngine;
using SchoolMaster.Data;
using SchoolMaster.Conf;
using System.Collections.Generic;
using SchoolMaster;
/// <summary>
/// 场馆
/// </summary>
public class VenuePanel : FormControl
{
    public Toggle aiToggle;
    public Transform itemParent;
    public Transform creatVenuePanel;
    public Transform creatItemParent;


    private void Awake()
    {
        // Sets the help text once, when the panel first wakes.
        transform.Find("desc").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LibraryHelpDesc"));
    }

    public void InitUI()
    {
        Dictionary<int, LibraryData> libraryDatas = StageManager.Instance.School.LibraryMgr.Datas;
        // Auto.Value 1 shows the toggle on; any other value shows it off.
        if (StageManager.Instance.School.LibraryMgr.Auto.Value==1)
        {
            aiToggle.isOn = true;
        }
        else
        {
            aiToggle.isOn = false;
        }

        int item_index = 0;
        // Totals the upkeep of finished libraries for the footer text.
        int wh_all = 0;
        foreach (var item in libraryDatas)
        {
            Transform child = null;
            // Rows are reused in order. Past the last one, the first child is cloned as a
            // template, so itemParent needs at least one child.
            if (item_index < itemParent.childCount)
            {
                child = itemParent.GetChild(item_index);
            }
            else
            {
                child = Instantiate(itemParent.GetChild(0).gameObject).transform;
                child.SetParent(itemParent);
                // SetParent keeps the world transform by default, which can change local scale, so
                // it is reset to 1.
                child.localScale = new Vector3(1f, 1f, 1f);
            }
            child.gameObject.SetActive(true);

            // Static item info is looked up by Ident, while the level data below is keyed by the
            // dictionary key.
            LibraryItem libraryItem = ConfManager.Instance.LibraryItems[item.Value.Ident];
            // A library still under construction shows zeros and level 1, with the button disabled
            // and the remaining build days.
            if (item.Value.State == BuildState.Build)
            {
                child.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0;
                child.Find("nameT").GetComponent<Text>().text = libraryItem.name;
                child.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + "1";
                child.Find("numberT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BooksDesc")) + 0;
                child.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + 0;
                child.Find("yxT").GetComponent<Text>().text = libraryItem.desc;
                child.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + 0;
                child.Find("Button").GetComponent<Button>().interactable = false;
                child.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BuildDesc"));
                child.Find("Button/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), item.Value.Days);
            }
            else if ((item.Value.State == BuildState.Normal) || (item.Value.State == BuildState.Upgrade))
            {
                // Config for the current level: next_cost is the upgrade price and keep_cost is
                // the upkeep.
                LibraryLevel libraryLevel = ConfManager.Instance.LibraryLevels[item.Key][item.Value.Level];
                child.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + DescribeTool.ValueAddUnit(libraryLevel.next_cost);
                child.Find("nameT").GetComponent<Text>().text = libraryItem.name;
                child.Find("djT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LevelDesc")) + item.Value.Level;
                child.Find("numberT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BooksDesc")) + item.Value.Books.Value;
                // Only Normal and Upgrade libraries add to the total; two at 100 and 250 make
                // wh_all 350.
                wh_all = wh_all + libraryLevel.keep_cost;
                child.Find("whT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MaintainDesc")) + DescribeTool.ValueAddUnit(libraryLevel.keep_cost);
                child.Find("yxT").GetComponent<Text>().text = libraryItem.desc;
                child.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + item.Value.Popular.Intv;

                bool is_lock = false;
                // A negative next_cost marks the top level. The button is then disabled and
                // relabelled, and the cost is shown as 0.
                if (libraryLevel.next_cost < 0)
                {
                    is_lock = true;
                }

                if (item.Value.State == BuildState.Normal)
                {
                    // Only idle libraries get the upgrade handler, with the dictionary key as
                    // payload.
                    child.Find("Button").GetComponent<itemBtn>().InitBtn(UpgradeClick, item.Key);
                    child.Find("Button").GetComponent<Button>().interactable = true;
                    child.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc"));
                    child.Find("Button/timeT").GetComponent<Text>().text = "";
                    if (is_lock)
                    {
                        child.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeDesc1"));
                        child.Find("Button").GetComponent<Button>().interactable = false;

                        child.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradeCost")) + 0;
                    }
                }
                else
                {
                    // During an upgrade the button stays disabled and shows the remaining days.
                    child.Find("Button").GetComponent<Button>().interactable = false;
                    child.Find("Button/Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("UpgradingDesc"));
                    child.Find("Button/timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc3")), item.Value.Days);
                }
            }
            // Written inside the loop, so after the last row it holds the full total. With no
            // libraries, the text keeps its previous value.
            transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) + DescribeTool.ValueAddUnit(wh_all);
            item_index++;
        }
    }

    public void CreatBtn()
    {
        Debug.LogError("创建场馆");
        // All rows are hidden first so only the entries listed below become visible.
        creatVenuePanel.gameObject.SetActive(true);

        for (int i = 0; i < creatItemParent.childCount; i++)
        {
            creatItemParent.GetChild(i).gameObject.SetActive(false);
        }

        int item_index = 0;

        Dictionary<int, LibraryItem> libraryItems = ConfManager.Instance.LibraryItems;

        foreach (var item in libraryItems)
        {
            // Offers only items not yet built whose key also exists in CollegeMgr.Datas.
            if (!StageManager.Instance.School.LibraryMgr.Datas.ContainsKey(item.Key)&& StageManager.Instance.School.CollegeMgr.Datas.ContainsKey(item.Key))
            {
                Transform child = null;
                if (item_index < creatItemParent.childCount)
                {
                    child = creatItemParent.GetChild(item_index);
                }
                else
                {
                    // As in InitUI, the first row serves as the template, so creatItemParent needs
                    // at least one child.
                    child = Instantiate(creatItemParent.GetChild(0).gameObject).transform;
                    child.SetParent(creatItemParent);
                    child.localScale = new Vector3(1f, 1f, 1f);
                }
                child.gameObject.SetActive(true);

                child.Find("nameT").GetComponent<Text>().text = item.Value.name;
                child.Find("yxT").GetComponent<Text>().text = item.Value.desc;
                child.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc1")) + item.Value.build_days;
                child.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("CostDesc")) + DescribeTool.ValueAddUnit(item.Value.build_cost);
                // The build button carries the item key for ClickCreat.
                child.Find("Button").GetComponent<itemBtn>().InitBtn(ClickCreat, item.Key);
                item_index++;
            }
     
        }
        // If nothing can be built, the panel closes again and a tip is shown instead.
        if (item_index < 1)
        {
            creatVenuePanel.gameObject.SetActive(false);
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc7")));
        }
    }

    //升级
    public void UpgradeClick(itemBtn btn)
    {
        // nData holds the boxed int set in InitUI; the cast throws if it is anything else.
        int libraryIdent = (int)btn.nData;
        LibraryData library = StageManager.Instance.School.LibraryMgr.Datas[libraryIdent];
        LibraryLevel libraryLevel = ConfManager.Instance.LibraryLevels[libraryIdent][library.Level];
        // Without a next-level entry no dialog opens and the click does nothing.
        if (ConfManager.Instance.LibraryLevels[libraryIdent].ContainsKey((library.Level + 1)))
        {
            LibraryLevel nextLevel = ConfManager.Instance.LibraryLevels[libraryIdent][library.Level + 1];
            // The message gets the upkeep increase, the current upkeep and the next upkeep; going
            // from 100 to 180 gives 80, 100 and 180.
            string show = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc23")), DescribeTool.ValueAddUnit(nextLevel.keep_cost - libraryLevel.keep_cost), DescribeTool.ValueAddUnit(libraryLevel.keep_cost), DescribeTool.ValueAddUnit(nextLevel.keep_cost));
            // UpgradeBack is passed as the confirm handler along with libraryIdent.
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), show, UpgradeBack, libraryIdent);
        }
    }

    public void UpgradeBack(itemBtn btn)
    {
        int libraryIdent = (int)btn.nData;

        // Only 正确 leads to Upgrade; any other code is shown and the library is left as it is.
        ConfigType.ErrorCode err = StageManager.Instance.School.LibraryMgr.Datas[libraryIdent].CanUpgrade();

        if (err == ConfigType.ErrorCode.正确)
        {
            StageManager.Instance.School.LibraryMgr.Datas[libraryIdent].Upgrade();
            // Redraws the rows from the updated data.
            InitUI();
        }
        else
        {
            ConfigType.ShowErorrCode(err);
        }
    }

    public void AIToggle()
    {
        if (aiToggle.isOn)
        {
            // Writes the toggle state into LibraryMgr.Auto as 1 or 0.
            StageManager.Instance.School.LibraryMgr.Auto.Value = 1;
        }
        else
        {
            StageManager.Instance.School.LibraryMgr.Auto.Value = 0;
        }
    }


    public void CloseCreatVenue()
    {
        creatVenuePanel.gameObject.SetActive(false);
    }

    public void ClickCreat(itemBtn btn)
    {
        int libraryIdent = (int)btn.nData;
        // A new library starts at level 1, so the dialog shows level-1 upkeep.
        LibraryLevel libraryLevel = ConfManager.Instance.LibraryLevels[libraryIdent][1];

        string show = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Tipsdesc24")), DescribeTool.ValueAddUnit(libraryLevel.keep_cost));
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), show, CreatBack, libraryIdent);
    }

    public void CreatBack(itemBtn btn)
    {
        int libraryIdent = (int)btn.nData;

        // DoBuild both checks and builds; on failure only the error is shown.
        ConfigType.ErrorCode err = StageManager.Instance.School.LibraryMgr.DoBuild(libraryIdent);

        if (err == ConfigType.ErrorCode.正确)
        {
            // Rebuilds the buildable list from current data. If nothing remains, CreatBtn also
            // closes the panel and shows its TipsDesc7 tip before the success tip.
            CreatBtn();

            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result1Desc")));

            InitUI();
            // Closes the build panel that CreatBtn has just reopened.
            CloseCreatVenue();
        }
        else
        {
            ConfigType.ShowErorrCode(err);
        }
    }
}
