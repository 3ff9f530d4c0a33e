/*
 * Runs a number-guessing minigame: twenty numbered bubbles hide one target, and each wrong guess
 * disables the bubbles on the far side of it. InitGame draws the target, resets the click count
 * and lays out the 5 by 4 grid. NumberClick counts guesses and ends the game on a hit. PassLevel
 * rewards the GameNumbers row for the guess count and offers BackDouble, where a reward result
 * from an ad grants that row again.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

public class Game2 : FormControl
{
    public Transform itemParent;
    GameItem nGameItem;

    int haveNumber = 20;

    int x = 5;
    int y = 4;

    int sizeX = 130;

    /// <summary>
    /// rNumber is the target, from 1 to haveNumber. clickTrf holds the bubbles still enabled, which
    /// NumberClick prunes after each miss.
    /// </summary>
    int rNumber;

    int clickCount;

    List<Transform> clickTrf = new List<Transform>();

    public void StarGame()
    {
        Open();

        InitGame();
    }


    void InitGame()
    {
        if (nGameItem == null)
        {
            nGameItem = ConfManager.Instance.GameItems[2];
            transform.Find("title").GetComponent<Text>().text = nGameItem.name;
        }

        clickTrf.Clear();
        // Unity's integer Random.Range excludes its max, so the + 1 lets the target be haveNumber
        // itself.
        rNumber = UnityEngine.Random.Range(1, haveNumber + 1);
        clickCount = 0;
        transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc5")) + clickCount.ToString();

        // Hides every bubble, then clones child 0 until there are haveNumber children.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        //初始化列表
        if (haveNumber >= itemParent.childCount)
        {
            GameObject nItem = itemParent.GetChild(0).gameObject;
            int count = haveNumber - itemParent.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform n1 = Instantiate(nItem).transform;
                n1.SetParent(itemParent);
                n1.localScale = new Vector3(1, 1, 1);
            }
        }

        for (int i = 0; i < haveNumber; i++)
        {
            int index = i;
            Transform nTrf = itemParent.GetChild(i);
            nTrf.gameObject.SetActive(true);
            float _x = index % this.x;
            float _y = index / this.x;
            nTrf.name = i.ToString();
            nTrf.GetComponent<Button>().interactable = true;


            int number = i + 1;
            nTrf.Find("Text").GetComponent<Text>().text = number.ToString();

            // Each bubble's data is its own number, which NumberClick compares with rNumber.
            nTrf.GetComponent<itemBtn>().InitBtn(NumberClick, number);

            nTrf.localPosition = new Vector3(_x * sizeX, _y * sizeX, 0);

            clickTrf.Add(nTrf);
        }
        // Centres the 5 by 4 grid: the x shift is -325 + 65 = -260 and the y shift is -260 + 65 =
        // -195.
        itemParent.localPosition = new Vector3(-x * sizeX / 2f + sizeX / 2, -y * sizeX / 2f + sizeX / 2, 0);

    }


    /// <summary>
    /// 数字点击
    /// </summary>
    /// <param name="nBtn"></param>
    public void NumberClick(itemBtn nBtn)
    {
        int nClickNumber = (int)nBtn.nData;

        // Counted before the check, so a first-try hit passes 1 to PassLevel.
        clickCount++;

        if (nClickNumber == rNumber)
        {
            SoundControl.nInstace.PlaySoundEffect("click");
            PassLevel(clickCount);
        }
        else
        {

            SoundControl.nInstace.PlaySoundEffect("errorClick");
            //在之下的泡泡不可点击
            if (nClickNumber > rNumber)
            {
                // Loops over a copy because clickTrf is changed inside the loop. Guessing too high
                // disables the clicked bubble and all above it; for example, target 7 and guess 12
                // disable 12 to 20.
                List<Transform> copy = new List<Transform>(clickTrf);
                for (int i = 0; i < copy.Count; i++)
                {
                    Transform item = copy[i];
                    int number = (int)item.GetComponent<itemBtn>().nData;
                    if (number >= nClickNumber)
                    {
                        item.GetComponent<Button>().interactable = false;
                        clickTrf.Remove(item);
                    }
                }
            }
            else
            {
                // Guessing too low disables the clicked bubble and all below it. The target is
                // never removed and each miss removes at least the clicked bubble, so a game takes
                // at most haveNumber clicks. That range is the set of keys GameNumbers must hold.
                List<Transform> copy = new List<Transform>(clickTrf);
                for (int i = 0; i < copy.Count; i++)
                {
                    Transform item = copy[i];
                    int number = (int)item.GetComponent<itemBtn>().nData;
                    if (number <= nClickNumber)
                    {
                        item.GetComponent<Button>().interactable = false;
                        clickTrf.Remove(item);
                    }
                }
            }
        }


        // Runs after both branches, so the label is rewritten even after PassLevel has closed the
        // form.
        transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc5")) + clickCount.ToString();

    }

    public void PassLevel(int nClick)
    {

        Close();
        string descStr = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("gameDesc4")), ConfManager.Instance.GameNumbers[nClick].effect_desc);
        // The guess count travels as button data and is read back by BackDouble.
        TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), descStr, BackDouble, nClick);

        Award(nClick);

    }
    /// <summary>
    /// 领取双倍奖励
    /// </summary>
    /// <param name="nBtn"></param>
    public void BackDouble(itemBtn nBtn)
    {
        int nClick = (int)nBtn.nData;

        //发送广告投放统计
        CallUmeng.Instance.AppendStat("clickAD1", 1);

        //检测空闲状态
        if (!AdsControl.Instance.CanReward())
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("adsDesc1")));
            return;
        }

        // The lambda captures nClick so the ad callback rewards the same row.
        AdsControl.Instance.ShowReward((name, type) => OnAdsCallback(name, type, nClick));
    }


    private void OnAdsCallback(string name, AdvertType type, int nClick)
    {
        // Only a reward result grants again; any other result shows a message and records a close
        // stat.
        if (type == AdvertType.Reward)
        {
            Award(nClick);

            CallUmeng.Instance.AppendStat("showAD1", 1);
        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("adsDesc2")));

            CallUmeng.Instance.AppendStat("closeAD1", 1); ;
        }
    }

    /// <summary>
    /// Applies the game_number row of the guesses taken, as the other games apply their stage's row.
    /// </summary>
    public void Award(int nClick)
    {
        StageManager.Instance.School.AddEffect(-1, ConfManager.Instance.GameNumbers[nClick], 1);
    }
}
