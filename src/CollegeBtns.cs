/*
 * Shows the college building slots on the map and their construction progress. CollegeBtns walks
 * its child slots and wires each one either to the college list (empty slot) or to the college
 * detail (built slot), picking the building sprite from a shared image array. CollegeBtnData sits
 * on each slot and polls the school data to fill its progress slider while a college is being
 * built. During the tutorial, StarGuid takes over one slot's slider and GuideScorll fills it on a
 * timer, then finishes all pending builds and advances the guide.
 */
using SchoolMaster.Data;
using UnityEngine.UI;
using SchoolMaster.Conf;
using static ConfigType;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 学院建筑建造动画；
/// </summary>
public class CollegeBtnData : MonoBehaviour
{
    /// <summary>
    /// College id whose build data the slider follows; set by InitBuildAnima.
    /// </summary>
    private int dicSchoolID;
    /// <summary>
    /// Seconds between progress refreshes.
    /// </summary>
    private float updateTime=0.3f;
    public BuildMapID mapID = BuildMapID.学院建筑1;
    //引导中;
    public bool isGuide;
    /// <summary>
    /// 建建筑初始化
    /// </summary>
    /// <param name="schoolID"></param>
    public void InitBuildAnima(int schoolID)
    {
        // Polling starts only when the college is still under construction.
        dicSchoolID = schoolID;
        if (StageManager.Instance.School.CollegeMgr.GetData(schoolID).Build.State == BuildState.Build)
        {
            transform.Find("buildSlider").gameObject.SetActive(true);
          
            InitUI();
        }

    }

    /// <summary>
    /// Refreshes the slider and reschedules itself through Invoke, by method name, until
    /// construction ends, then hides the slider. While isGuide is set it returns without
    /// rescheduling, leaving the slider to GuideScorll. Progress is elapsed days over total days:
    /// build_days 10 with 4 days left gives 0.6, shown as 60%.
    /// </summary>
    private void InitUI()
    {
        if (isGuide)
        {
            return;
        }
        var d = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
        //正在建造;
        if (d.Build.State == SchoolMaster.Data.BuildState.Build)
        {
           
            int totalDay = SchoolMaster.Conf.ConfManager.Instance.BuildItem1s[dicSchoolID].build_days;

            float timeRate = (float)(totalDay - d.Build.Days) / totalDay;
            transform.Find("buildSlider/Text").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("progressDesc1")) + ((int)(timeRate * 100f)).ToString() + "%";
            transform.Find( "buildSlider").GetComponent<Slider>().value = timeRate;
            Invoke("InitUI", updateTime);
        }
        else
        {
            transform.Find("buildSlider").gameObject.SetActive(false);
        }
    }
}

public class CollegeBtns : MonoBehaviour
{
    /// <summary>
    /// Set in Start so that other panels can rebuild the slots after a build.
    /// </summary>
    public static CollegeBtns nInstace;
 
    private void Start()
    {
        
        nInstace = this;
        InitBtn();
    }
   
    /// <summary>
    /// Building sprites, indexed by a 1-based icon number from BuildItem1s. Each entry's child
    /// Image also sets where the name label goes.
    /// </summary>
    [SerializeField]
    public Image[] images;
    public void InitBtn()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child must carry itemBtn and CollegeBtnData and have buildSlider, img and
            // jzName children.
            Transform item = transform.GetChild(i);
            var btn = item.GetComponent<itemBtn>();
            int mapID = (int)item.GetComponent<CollegeBtnData>().mapID;

            item.Find("buildSlider").gameObject.SetActive(false);
            //没有数据;
            if (!StageManager.Instance.School.CollegeMgr.Map.Datas.ContainsKey(mapID))
            {
                // For an empty slot, the button carries the map id so the college list knows where
                // to build.
                btn.InitBtn(ShowCollegeList, mapID);
                item.Find("img").gameObject.SetActive(true);
                item.Find("jzName").gameObject.SetActive(false);
            }
            else
            {
                // Map.Datas maps a slot's map id to the college built there.
                int collegeID =StageManager.Instance.School.CollegeMgr.Map.Datas[mapID];
                CollegeItem conf1 = ConfManager.Instance.CollegeItems[collegeID];
                btn.InitBtn(ShowCollegeXQ, collegeID);
                item.Find("img").gameObject.SetActive(false);
                item.Find("jzName").gameObject.SetActive(true);
               
                // icon is parsed as a number counted from 1, so icon 2 uses images[1].
                int nIndex = int.Parse(ConfManager.Instance.BuildItem1s[conf1.id].icon);
                item.GetComponent<Image>().sprite = images[nIndex - 1].sprite;
                item.GetComponent<RectTransform>().sizeDelta = images[nIndex - 1].GetComponent<RectTransform>().sizeDelta;
                item.Find("jzName").localPosition = images[nIndex - 1].transform.Find("Image").localPosition;
                item.Find("jzName/Text").GetComponent<Text>().text = conf1.name;
                //正在建造;
                if (StageManager.Instance.School.CollegeMgr.GetData(collegeID).Build.State == BuildState.Build)
                {
                    item.GetComponent<CollegeBtnData>().InitBuildAnima(collegeID);
                }
            }
        }


    }
    public void ShowCollegeList(itemBtn btn)
    {
        UIManage.nInstace.ShowCollegeListPanel(true, btn);
    }
    public void ShowCollegeXQ(itemBtn btn)
    {
        
        int collegeID = (int)btn.nData;
        // While the college is under construction, a tip is shown instead of the detail panel.
        if (StageManager.Instance.School.CollegeMgr.GetData(collegeID).Build.State == BuildState.Build)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc2")));
        }
        else
        {
            UIManage.nInstace.ShowCollegePanel(true, collegeID);
        }
       
    }
    public void StarGuid(BuildMapID mapID)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform item =transform.GetChild(i);
          
            // Only the first slot matching mapID is set up, because of the break below.
            if (item.GetComponent<CollegeBtnData>().mapID == mapID)
            {
                GuideControl.Instance.Items[1].objs[0].Objs[0] = item.gameObject;
                guideS = item.Find("buildSlider").GetComponent<Slider>();
                guideS.gameObject.SetActive(true);
              
                // isGuide stops CollegeBtnData's own polling, so the timed fill below owns the
                // slider.
                item.GetComponent<CollegeBtnData>().isGuide = true;
                guideS.value = 0;
                Invoke("GuideScorll", 0.1f);

                GuideControl.Instance.StartGuide("2", () =>
                {

                });
                break;
            }
        }
    }
    /// <summary>
    /// Slider taken over by StarGuid. GuideScorll uses it, so StarGuid must run first.
    /// </summary>
    Slider guideS;
    public void GuideScorll()
    {
        // Each tick adds 0.05 every 0.1 s, which takes about twenty ticks, or two seconds, to
        // fill.
        guideS.value += 0.05f;
        Text t = guideS.transform.Find("Text").GetComponent<Text>();
        t.text = ((int)(guideS.value * 100)).ToString()+"%";

        if (guideS.value >= 1)
        {
            guideS.gameObject.SetActive(false);
            GuideControl.Instance.NextObj(GuideControl.Instance.lastBtn);
            
            StageManager.Instance.StartWork();
            GuideControl.Instance.Items[1].objs[0].Objs[0].GetComponent<CollegeBtnData>().isGuide = false;
            // Every college's build is completed at once, not just the guided one.
            foreach (var item in StageManager.Instance.School.CollegeMgr.Datas.Values)
            {
                item.Build.Complete();
            }
            StageManager.Instance.School.Guide.Value++;
        }
        else
        {
            Invoke("GuideScorll", 0.1f);
        }

    }
}
