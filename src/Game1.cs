/*
 * Runs a colour-difference minigame. Each stage fills a grid with cells of one colour plus a
 * single shifted cell, and finding that cell moves to the next stage. StarGame resets to stage 1
 * and builds the grid through InitGame, ColorClick advances or spends a miss, and timer counts
 * down the stage's seconds. Running out of time, running out of misses or clearing the last
 * configured stage all end in PassLevel. PassLevel grants the last cleared stage's reward and
 * offers BackDouble, where a reward result from an ad grants it again.
 */
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

public class Game1 : FormControl
{
    public Transform itemParent;

    private float offset = 3;
    private float sizeX = 100;

    /// <summary>
    /// nTime holds the stage's remaining seconds and dicLevel is the current key into GameColors.
    /// nCount is the miss allowance, loaded only while nGameItem is null, so it carries across all
    /// stages of one run.
    /// </summary>
    int nTime = 0;
    int nCount = 0;
    int dicLevel = 1;

    GameItem nGameItem;

    public void StarGame()
    {
        dicLevel = 1;

        // Clearing nGameItem makes InitGame reload item 1 and refill nCount for the new run.
        nGameItem = null;

        InitGame();

        Open();

    }


    void timer()
    {
        nTime--;
        transform.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc1")) + nTime.ToString();
        if (nTime <= 0)
        {
            PassLevel(dicLevel);
        }
    }
    /// <summary>
    /// 重新初始化游戏
    /// </summary>
    void InitGame()
    {
        if (nGameItem == null)
        {
            nGameItem = ConfManager.Instance.GameItems[1];
            nCount = nGameItem.count;
            transform.Find("title").GetComponent<Text>().text = nGameItem.name;
        }


        GameColor nGameColor = ConfManager.Instance.GameColors[dicLevel];

        int nWeight = nGameColor.weight;
        int nHeight = nGameColor.height;
        nTime = nGameColor.time;
        transform.Find("timeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc1")) + nTime.ToString();
        transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc2")) + nCount.ToString();
        transform.Find("offsetT").GetComponent<Text>().text = nGameColor.effect_desc; ;
        transform.Find("descT").GetComponent<Text>().text = nGameItem.desc + "  (" + dicLevel.ToString() + "/" + nGameItem.stages + ")";


        // Cancelling first keeps a single repeating timer when InitGame runs again for the next
        // stage.
        CancelInvoke("timer");
        InvokeRepeating("timer", 1f, 1f);

        //初始化列表
        int nNumber = nWeight * nHeight;
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        // Cells are pooled: every child is hidden, then child 0 is cloned until there are nNumber
        // children. For example, a 3 by 3 stage with 4 children clones 5 more, and surplus
        // children stay hidden.
        if (nNumber >= itemParent.childCount)
        {
            GameObject nItem = itemParent.GetChild(0).gameObject;
            int count = nNumber - itemParent.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform n1 = Instantiate(nItem).transform;
                n1.SetParent(itemParent);
                n1.localScale = new Vector3(1, 1, 1);
            }
        }
        //生成颜色
        Color color1;
        Color color2;

        RandomColor(out color1, out color2, nGameColor);

        // One cell index, drawn at random, gets the shifted colour and the true flag that
        // ColorClick checks.
        int nrandom = UnityEngine.Random.Range(0, nNumber);
        for (int i = 0; i < nNumber; i++)
        {
            int index = i;
            Transform nTrf = itemParent.GetChild(i);
            nTrf.gameObject.SetActive(true);
            // Row-major layout: with weight 3, index 5 is column 2, row 1, placed at (200, 100).
            float _x = index % nWeight;
            float _y = index / nWeight;
            nTrf.name = i.ToString();
            nTrf.GetComponent<Button>().interactable = true;
            if (i == nrandom)
            {
                nTrf.GetComponent<Image>().color = color2;
                nTrf.GetComponent<itemBtn>().InitBtn(ColorClick, true);
            }
            else
            {
                nTrf.GetComponent<Image>().color = color1;
                nTrf.GetComponent<itemBtn>().InitBtn(ColorClick, false);
            }
            nTrf.localPosition = new Vector3(_x * sizeX, _y * sizeX, 0);
        }
        // Centres the grid on its parent: for weight 3 the x shift is -150 + 50 = -100, so columns
        // sit at -100, 0 and 100.
        itemParent.localPosition = new Vector3(-nWeight * sizeX / 2 + sizeX / 2, -nHeight * sizeX / 2 + sizeX / 2, 0);
    }


    /// <summary>
    /// Takes one RGB row from main_colors as the base colour. It then adds to each channel a random
    /// offset from that channel's min and max, divided by 255, to get the odd colour.
    /// </summary>
    void RandomColor(out Color color1, out Color color2, GameColor nGameColor)
    {
        int index = UnityEngine.Random.Range(0, nGameColor.main_colors.Count);
        List<int> colors = nGameColor.main_colors[index];
        color1 = new Color(colors[0] / 255f, colors[1] / 255f, colors[2] / 255f);
        float rand = UnityEngine.Random.Range(10, 30) / 255f;
        float r = color1.r + UnityEngine.Random.Range(nGameColor.rand_rmin, nGameColor.rand_rmax) / 255f;
        float g = color1.g + UnityEngine.Random.Range(nGameColor.rand_gmin, nGameColor.rand_gmax) / 255f;
        float b = color1.b + UnityEngine.Random.Range(nGameColor.rand_bmin, nGameColor.rand_bmax) / 255f;
        color2 = new Color(r, g, b);
    }

    public void ColorClick(itemBtn nBtn)
    {
        if ((bool)nBtn.nData)
        {
            SoundControl.nInstace.PlaySoundEffect("click");
            // Correct cell: if GameColors has no next key, the last stage was cleared and
            // PassLevel receives dicLevel one past it.
            dicLevel++;
            if (ConfManager.Instance.GameColors.ContainsKey(dicLevel))
            {
                InitGame();
            }
            else
            {
                PassLevel(dicLevel);
            }
        }
        else
        {
            // Wrong cell: one miss is spent and the cell is disabled so it cannot be charged
            // twice.
            nCount--;
            transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc2")) + nCount.ToString();
            SoundControl.nInstace.PlaySoundEffect("errorClick");
            nBtn.gameObject.GetComponent<Button>().interactable = false;
            if (nCount <= 0)
            {
                PassLevel(dicLevel);
            }
        }
    }

    public void PassLevel(int nLevel)
    {
        this.CancelInvoke("timer");
        //过关
        if (nLevel == 1)
        {
            TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc3")), null, null);
        }
        else
        {
            // dicLevel is one past the last cleared stage, so failing on stage 3 rewards
            // GameColors[2]. nLevel 1 means no stage was cleared and no reward is given.
            int index = dicLevel - 1;
            GameColor nColor = ConfManager.Instance.GameColors[index];
            string descStr = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc4")), nColor.effect_desc);
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), descStr, BackDouble, index);
            // The base reward is granted now, and BackDouble may grant the same row a second time.
            Award(index);
        }
        Close();
    }



    /// <summary>
    /// 领取双倍奖励
    /// </summary>
    /// <param name="nBtn"></param>
    public void BackDouble(itemBtn nBtn)
    {
        int passLevel = (int)nBtn.nData;

        //发送广告投放统计
        CallUmeng.Instance.AppendStat("clickAD1", 1);

        //检测空闲状态
        if (!AdsControl.Instance.CanReward())
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("adsDesc1")));
            return;
        }

        // The lambda captures passLevel so the callback rewards the stage named in the panel.
        AdsControl.Instance.ShowReward((name, type) => OnAdsCallback(name, type, passLevel));
    }


    private void OnAdsCallback(string name, AdvertType type, int nLevel)
    {
        // Only a reward result grants Award again; any other result shows a message and records a
        // close.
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

    public void Award(int nLevel)
    {
        Debug.Log("发放奖励");
        StageManager.Instance.School.AddEffect(-1, ConfManager.Instance.GameColors[nLevel], 1);
    }
}
