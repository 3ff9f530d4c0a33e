/*
 * Lists the colleges that can be built on a chosen map slot and builds the one picked. InitUI
 * takes the slot button, records its map id, and fills reusable rows from the college build
 * config, skipping colleges already built or not open; each row's button carries a CreateBtnData.
 * CreateBtn builds through the college manager and refreshes the map slots. On the very first
 * college, it hands control to the tutorial.
 */
using static ConfigType;
using SchoolMaster.Conf;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Pairs the map slot button with the college picked from the list.
/// </summary>
public class CreateBtnData
{
    public itemBtn itemBtn;
    public int collegeID;
}
public class CollegeListPanel : FormControl
{
    #region 建造学院
    #region MyRegion
    public Transform itemParent;
    /// <summary>
    /// Map slot id for the next build; every InitUI call overwrites it.
    /// </summary>
    int MapID = 10;

    public void InitUI(itemBtn collegeBtn)
    {
        // With no college built yet, the panel offers no close button.
        if (StageManager.Instance.School.CollegeMgr.Datas.Count <= 0)
        {
            transform.Find("closeBtn").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("closeBtn").gameObject.SetActive(true);
        }
        MapID = (int)collegeBtn.nData;

        //隐藏子物体
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }

        var dics = ConfManager.Instance.BuildItem2s[(int)SchoolMaster.Data.BuildType.College];
        int index = 0;
        foreach (var item in dics)
        {
            if (StageManager.Instance.School.CollegeMgr.Datas.ContainsKey(item.Key))
            {
                continue;
            }
            // Only entries whose open flag equals 1 are listed.
            if (item.Value.open != 1)
            {
                continue;
            }
           

            Transform item1 = null;
            if (index < itemParent.childCount)
            {
                item1 = itemParent.GetChild(index);
            }
            else
            {
                // The first row is the template, so itemParent must keep at least one child.
                item1 = Instantiate(itemParent.GetChild(0).gameObject).transform;
                item1.SetParent(itemParent);
                item1.localScale = new Vector3(1, 1, 1);
            }
            item1.gameObject.SetActive(true);
            item1.Find("nameT").GetComponent<Text>().text = item.Value.name;
            var college = ConfManager.Instance.CollegeItems[item.Value.id];
            var kind = ConfManager.Instance.CollegeKinds[college.kind];
            item1.Find("smT").GetComponent<Text>().text = "(" + kind.name + ")";
            item1.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TimeDesc1")) + item.Value.build_days;
            item1.Find("jfT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("CostDesc")) + DescribeTool.ValueAddUnit(item.Value.build_cost);
            CreateBtnData createData = new CreateBtnData();
            createData.itemBtn = collegeBtn;
            createData.collegeID = item.Value.id;
            item1.Find("openBtn").GetComponent<itemBtn>().InitBtn(CreateBtn, createData);
            index++;
        }
        // When nothing is left to build, a tip is shown in place of the list.
        if (index == 0)
        {
            transform.Find("TipText").GetComponent<Text>().text = LanguageTool.Get((ConfManager.Instance.GetShowDesc("TipsDesc9")));
        }
        else
        {
            transform.Find("TipText").GetComponent<Text>().text = "";
        }
    }

    public void CreateBtn(itemBtn btn)
    {
        CreateBtnData collegeData = (CreateBtnData)btn.nData;
        // Counted before DoBuild so the check reflects the state before this build.
        bool isFirst = false;
        if (StageManager.Instance.School.CollegeMgr.Datas.Count <= 0)
        {
            isFirst = true;
        }
        // Builds on the slot recorded by InitUI; the slot button stored in collegeData is not read
        // here.
        var error = StageManager.Instance.School.CollegeMgr.DoBuild(MapID, collegeData.collegeID);
        if (error == ConfigType.ErrorCode.正确)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("Result1Desc")));
            Close();
            CollegeBtns.nInstace.InitBtn();
            if (isFirst)
            {
                StageManager.Instance.School.Guide.Value++;
                //切换按钮;
                BuildMapID mapID = GuideControl.Instance.lastBtn.GetComponent<CollegeBtnData>().mapID;
              
                // The guide continues on the slot held in GuideControl's lastBtn.
                CollegeBtns.nInstace.StarGuid(mapID);
                //禁用更新按钮;
                Destroy(gameObject.GetComponent<GraphicRaycaster>());
                Destroy(gameObject.GetComponent<Canvas>());
           
            }
        }
        else
        {
            ConfigType.ShowErorrCode(error);
        }

    }
    #endregion
    #endregion
}
