/*
 * Runs a reaction game in which one of twenty tiles turns black and must be tapped before the
 * level time runs out. StarGame resets the run and InitGame builds the grid; RandomColor moves the
 * black tile, rebinds each tile's click data and restarts the clock that Update reads every frame.
 * A hit advances dicLevel until GameBlacks has no entry for it, while misses and timeouts both
 * spend errorCount. PassLevel closes the form and grants the GameBlacks row of the last cleared
 * level, and BackDouble can grant it a second time after a rewarded ad.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

/// <summary>
/// Black-tile mini-game: tap the black tile before the time runs out; errorCount is the number of
/// allowed misses.
/// </summary>
public class Game3 : FormControl
{
    public Transform itemParent;
    GameItem nGameItem;

    public Slider nSlider;

    /// <summary>
    /// Tied to the 4x5 layout, 4 x 5 = 20; changing one needs the other.
    /// </summary>
    int haveNumber = 20;

    int x = 4;
    int y = 5;

    int sizeX = 180;

    /// <summary>
    /// Replaced by nGameItem.count when InitGame loads the item.
    /// </summary>
    int errorCount = 3;

    /// <summary>
    /// Seconds allowed per black tile, replaced by the current level's GameBlack time.
    /// </summary>
    float needTime = 2;

    const float minTime = 0.2f;

    /// <summary>
    /// Seconds since RandomColor last placed the black tile; Update compares it with needTime.
    /// </summary>
    float afterTime = 0;

    int dicLevel = 1;

    /// <summary>
    /// Tiles in play for the current run, refilled by InitGame and the pool RandomColor picks from.
    /// </summary>
    List<Transform> clickTrf = new List<Transform>();

    /// <summary>
    /// The current black tile; it is kept across runs, so a new run's first tile also differs from
    /// the last one shown.
    /// </summary>
    Transform rTrf;

    public void StarGame()
    {
        Open();
        // Clearing nGameItem refills errorCount from config on every new run.
        nGameItem = null;
        dicLevel = 1;
        InitGame();
    }


    void InitGame()
    {
        if (nGameItem == null)
        {
            nGameItem = ConfManager.Instance.GameItems[3];
            transform.Find("title").GetComponent<Text>().text = nGameItem.name;
            errorCount = nGameItem.count;
        }

        // Hides every tile first, so tiles left over from a larger grid stay hidden.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        //游戏数据初始化

        GameBlack nGameBlack = ConfManager.Instance.GameBlacks[dicLevel];

        Debug.Log(nGameBlack.time);

        // Each level sets its own time limit; the slider label is only refreshed in ColorClick.
        needTime = nGameBlack.time;
        clickTrf.Clear();

        transform.Find("offsetT").GetComponent<Text>().text = nGameBlack.effect_desc; ;
        transform.Find("descT").GetComponent<Text>().text = nGameItem.desc + "  (" + dicLevel.ToString() + "/" + nGameItem.stages + ")";
        transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc6")) + dicLevel.ToString();
        transform.Find("ScoreT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc2")) + errorCount.ToString();
        //初始化列表
        if (haveNumber >= itemParent.childCount)
        {
            GameObject nItem = itemParent.GetChild(0).gameObject;
            int count = haveNumber - itemParent.childCount;

            Debug.Log("创建的个数:" + count);
            for (int i = 0; i < count; i++)
            {
                Transform n1 = Instantiate(nItem).transform;
                n1.SetParent(itemParent);
                n1.localScale = new Vector3(1, 1, 1);
            }

        }

        // Lays out 4 columns and 5 rows, filling each row left to right, so index 6 sits at column
        // 2, row 1.
        for (int i = 0; i < haveNumber; i++)
        {
            int index = i;
            Transform nTrf = itemParent.GetChild(i);
            nTrf.gameObject.SetActive(true);
            float _x = index % this.x;
            float _y = index / this.x;
            nTrf.name = i.ToString();
            nTrf.GetComponent<Button>().interactable = true;


            nTrf.localPosition = new Vector3(_x * sizeX, _y * sizeX, 0);

            clickTrf.Add(nTrf);
        }
        // With 4 columns of 180 the x offset is -360+90 = -270, so the columns sit at -270, -90,
        // 90 and 270.
        itemParent.localPosition = new Vector3(-x * sizeX / 2f + sizeX / 2, -y * sizeX / 2f + sizeX / 2, 0);

        // Must run after clickTrf is refilled, because it picks from that list and resets the
        // timer.
        RandomColor();
    }


    public void ColorClick(itemBtn nBtn)
    {
        // Only the black tile carries true, as set by RandomColor.
        if ((bool)nBtn.nData)
        {//随机

            dicLevel++;
            transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc6")) + dicLevel.ToString();

            transform.Find("descT").GetComponent<Text>().text = nGameItem.desc + "  (" + dicLevel.ToString() + "/" + nGameItem.stages + ")";



            if (ConfManager.Instance.GameBlacks.ContainsKey(dicLevel))
            {
                // Runs before needTime is updated; it only resets afterTime, so the new limit
                // still applies to the new tile.
                RandomColor();
                GameBlack nGameBlack = ConfManager.Instance.GameBlacks[dicLevel];
                needTime = nGameBlack.time;

                transform.Find("offsetT").GetComponent<Text>().text = nGameBlack.effect_desc; ;

                nSlider.transform.Find("Text").GetComponent<Text>().text = needTime.ToString() + "S";
                SoundControl.nInstace.PlaySoundEffect("click");
            }
            else
            {
                PassLevel(dicLevel);
            }

        }
        else
        {//等待时间
            SoundControl.nInstace.PlaySoundEffect("errorClick");
            errorCount--;
            // Ends only below zero, so count misses are forgiven and the next one ends the run.
            if (errorCount < 0)
            {
                PassLevel(dicLevel);
            }
            else
            {
                // A miss also moves the black tile and restarts the clock.
                RandomColor();
                transform.Find("ScoreT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc2")) + errorCount.ToString();
            }

        }
    }


    /// <summary>
    /// Timeouts count as misses; RandomColor sets afterTime back to 0, so each timeout is charged
    /// once.
    /// </summary>
    void Update()
    {
        afterTime += Time.deltaTime;
        if (afterTime >= needTime)
        {
            // Same penalty as a wrong tap, but with no separate click sound when the run ends.
            errorCount--;
            if (errorCount < 0)
            {
                PassLevel(dicLevel);
            }
            else
            {
                SoundControl.nInstace.PlaySoundEffect("errorClick");
                RandomColor();
                transform.Find("ScoreT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc2")) + errorCount.ToString();
            }
        }
        else
        {
            // Slider fills from 0 to 1 over the level time, for example 1 second of 2 gives 0.5.
            nSlider.value = afterTime / (needTime);
        }
    }


    void InitTime()
    {
        afterTime = 0;
    }


    public void RandomColor()
    {//重新随机处理

        // The first pick can be any tile; later picks use a copy so clickTrf itself keeps all
        // twenty tiles.
        if (rTrf == null)
        {
            rTrf = clickTrf[Random.Range(0, clickTrf.Count)];
        }
        else
        {
            // Leaves out the current black tile so the new one is always a different tile.
            List<Transform> cloneClickTrf = new List<Transform>(clickTrf);
            cloneClickTrf.Remove(rTrf);
            rTrf = cloneClickTrf[Random.Range(0, cloneClickTrf.Count)];
        }

        // Rebinds every tile on each call, so a tile's true or false data always matches its
        // colour.
        for (int i = 0; i < clickTrf.Count; i++)
        {
            Transform trf1 = clickTrf[i];
            if (trf1 == rTrf)
            {
                trf1.GetComponent<itemBtn>().InitBtn(ColorClick, true);
                trf1.GetComponent<Image>().color = Color.black;
            }
            else
            {
                trf1.GetComponent<itemBtn>().InitBtn(ColorClick, false);
                trf1.GetComponent<Image>().color = Color.white;
            }
        }

        InitTime();

    }
    /// <summary>
    /// The parameter hides the dicLevel field; every caller passes the field's value.
    /// </summary>
    public void PassLevel(int dicLevel)
    {
        // Closes first, so the tips panel is shown over the closed game.
        Close();

        //过关
        if (dicLevel == 1)
        {
            TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc3")), null, null);
        }
        else
        {
            // Rewards the highest cleared level, dicLevel - 1; a run ended on level 1 gets no
            // reward.
            int index = dicLevel - 1;
            GameBlack nGameBlack = ConfManager.Instance.GameBlacks[index];
            string descStr = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc4")), nGameBlack.effect_desc);
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), descStr, BackDouble, index);
            Award(index);
        }

    }



    /// <summary>
    /// 领取双倍奖励
    /// </summary>
    /// <param name="nBtn"></param>
    public void BackDouble(itemBtn nBtn)
    {
        // The cast needs nData to be an int, the level index that PassLevel passes to ShowTwoPanel
        // together with this callback.
        int nLevel = (int)nBtn.nData;

        //发送广告投放统计
        CallUmeng.Instance.AppendStat("clickAD1", 1);

        //检测空闲状态
        if (!AdsControl.Instance.CanReward())
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("adsDesc1")));
            return;
        }

        // The level is captured so the ad callback repeats the exact reward.
        AdsControl.Instance.ShowReward((name, type) => OnAdsCallback(name, type, nLevel));
    }


    private void OnAdsCallback(string name, AdvertType type, int nLevel)
    {
        // Only a finished rewarded ad grants the row again; any other result shows a message and
        // grants nothing.
        if (type == AdvertType.Reward)
        {
            Award(nLevel);

            CallUmeng.Instance.AppendStat("showAD1", 1);
        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("adsDesc2")));

            CallUmeng.Instance.AppendStat("closeAD1", 1); ;
        }
    }
    /// <summary>
    /// 没有双倍
    /// </summary>
    /// <param name="dicLevel"></param>
    public void Award(int dicLevel)
    {
        // Applies the GameBlacks row for the level through School.AddEffect; each call adds it
        // once, so a rewarded ad makes the total two.
        StageManager.Instance.School.AddEffect(-1, ConfManager.Instance.GameBlacks[dicLevel], 1);
    }
}
