/*
 * Runs a timed mental-arithmetic quiz. StarGame resets the run to stage 1. InitGame reads that
 * stage's GameCalc entry, fills the labels and starts a one-second repeating timer. RandomFormula
 * then writes a sum to showT, putting the answer on one random child button of itemParent and
 * decoys on the rest. BtnClick and timer share errorCount and nTime: a right pick advances
 * dicLevel until the config has no next stage, while a wrong pick or a timeout spends one try.
 * PassLevel stops the timer, shows a tip panel and grants the last cleared stage's reward, which
 * BackDouble can grant again after a rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;

public class Game4 : FormControl
{

    /// <summary>
    /// Current stage and key into ConfManager.GameCalcs; it starts at 1 and rises by one per right
    /// answer.
    /// </summary>
    private int dicLevel = 1;
    /// <summary>
    /// Remaining tries, loaded from the game item's count once per run; each wrong pick or timeout
    /// subtracts one.
    /// </summary>
    private int errorCount = 3;
    /// <summary>
    /// Seconds left for the current question; timer counts it down and it is reset from the stage's
    /// time.
    /// </summary>
    private float nTime = 2;

    public Transform itemParent;
    /// <summary>
    /// Cached game config; StarGame clears it so the next InitGame reloads the title and
    /// errorCount.
    /// </summary>
    private SchoolMaster.Conf.GameItem nGameItem = null;
    public void StarGame()
    {
        Open(null, null);
        // These resets must come before InitGame, or a new run would keep the old tries and stage.
        nGameItem = null;
        dicLevel = 1;
        InitGame();
    }

    private void InitGame()
    {
        if (nGameItem == null)
        {
            // Entry 4 of the game items config describes this game.
            nGameItem = SchoolMaster.Conf.ConfManager.Instance.GameItems[4];
            transform.Find("title").GetComponent<Text>().text = nGameItem.name;
            errorCount = nGameItem.count;
        }

        SchoolMaster.Conf.GameCalc tempGameCalc = SchoolMaster.Conf.ConfManager.Instance.GameCalcs[dicLevel];

        transform.Find("offsetT").GetComponent<Text>().text = tempGameCalc.effect_desc;
        // Shows progress, for example "desc  (2/5)" when dicLevel is 2 and stages is 5.
        transform.Find("descT").GetComponent<Text>().text = nGameItem.desc + "  (" + dicLevel.ToString() + "/" + nGameItem.stages.ToString() +")";

        transform.Find("ScoreT").GetComponent<Text>().text = LanguageTool.Get( SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("gameDesc2")) + errorCount.ToString();
        nTime = tempGameCalc.time;
        // InitGame runs again for every new stage, so the old repeating timer is cancelled first;
        // otherwise each stage would add another timer and the countdown would drop faster.
        CancelInvoke("timer");
        // First tick comes after one second, then one every second.
        InvokeRepeating("timer", 1, 1);
        RandomFormula(tempGameCalc);

    }

    /// <summary>
    /// Operands come from Random.Range with an exclusive upper bound, so num_max itself is never
    /// drawn. Example: num_min 10 and num_max 50 could give 23 and 14, showing "23+14=?" with
    /// result 37.
    /// </summary>
    public void RandomFormula( SchoolMaster.Conf.GameCalc nGameCalc)
    {
        int mMin = nGameCalc.num_min;
        int mMax = nGameCalc.num_max;
        int randBei = Random.Range(mMin, mMax);
        int rFormtype = Random.Range(0, 1);
        int num2 = 0;
        int result = 0;
        string formulaStr = "";
        if (rFormtype == 0)
        {
            num2 = Random.Range(mMin, mMax);
            result = randBei + num2;
            formulaStr = randBei.ToString() + "+" + num2.ToString();
        }
        else
        {
            // The subtrahend is drawn from 1 to randBei-1, so the difference stays at least 1 when
            // randBei is above 1.
            num2 = Random.Range(1, randBei);
            result = randBei - num2;

            formulaStr = randBei.ToString() + "-" + num2.ToString();
        }
        // A third term is added only when num_count is above 2; Random.Range(0, 2) picks plus or
        // minus with equal odds.
        if (nGameCalc.num_count > 2)
        {
            int rFormtype2 = Random.Range(0, 2);
            int num3 = 0;
            if (rFormtype2 == 0)
            {
                num3 = Random.Range(mMin, mMax);
                result += num3;

                formulaStr = formulaStr +"+" + num3.ToString();
            }
            else
            {
                // Subtracting at most result-1 keeps the final result at least 1.
                num3 = Random.Range(1, result);
                result -= num3;
                formulaStr = formulaStr +"-" +  num3.ToString();
            }
        }
        transform.Find("showT").GetComponent<Text>().text = formulaStr + "=?";
        // Index of the button that gets the correct answer. Every button is re-enabled here
        // because earlier wrong picks disabled them.
        int rightA = Random.Range(0, itemParent.childCount);
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Transform tempBtn = itemParent.GetChild(i);
            tempBtn.GetComponent<Button>().interactable = true;
            if (i == rightA)
            {
                // Marks this as the right button; BtnClick decides by casting nBtn.nData to bool.
                tempBtn.GetComponent<itemBtn>().InitBtn(BtnClick, true);
                tempBtn.Find("Text").GetComponent<Text>().text = result.ToString()+ "";
            }
            else
            {
                tempBtn.GetComponent<itemBtn>().InitBtn(BtnClick, false);
                // Wrong answers are shifted by tens, units, hundreds or a full operand range
                // depending on how large the result is, so they look plausible. Example: result
                // 150, case 0, offset 3 shows 180 on even buttons and 120 on odd ones.
                if (result > 100)
                {
                    int rM = Random.Range(0, 4);
                    int offset = 0;
                    switch (rM)
                    {
                        case 0:
                            offset = Random.Range(i + 1, randBei / 10);
                            if (i % 2 == 0)
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result + offset * 10).ToString() + "";
                            }
                            else
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result - offset * 10).ToString() + "";
                            }
                            break;
                        case 1:
                            offset = Random.Range(i + 1, 10);
                            if (i % 2 == 0)
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result + offset).ToString() + "";
                            }
                            else
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result - offset).ToString() + "";
                            }
                            break;
                        case 2: 
                            offset = Random.Range(i + 1, randBei / 100);
                            if (i % 2 == 0)
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result + offset * 100).ToString() + "";
                            }
                            else
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result - offset * 100).ToString() + "";
                            }
                            break;
                        case 3:
                            offset = Random.Range(i + 1, randBei);
                            if (i % 2 == 0)
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result + offset).ToString() + "";
                            }
                            else
                            {
                                tempBtn.Find("Text").GetComponent<Text>().text = (result - offset).ToString() + "";
                            }
                            break;

                    }
                }
                else
                {

                    if (result > 10)
                    {
                        // Results from 11 to 100 use three decoy styles. Example: result 37, case
                        // 1, button 0 draws offset 1 or 2 and shows 38 or 39.
                        int rM = Random.Range(0, 3);
                        int offset = 0;
                        switch (rM)
                        {
                            case 0:
                                offset = Random.Range(i + 1, randBei / 10);
                                if (i % 2 == 0)
                                {
                                    tempBtn.Find("Text").GetComponent<Text>().text = (result + offset * 10).ToString() + "";
                                }
                                else
                                {
                                    tempBtn.Find("Text").GetComponent<Text>().text = (result - offset * 10).ToString() + "";
                                }
                                break;
                            case 1:
                                offset = Random.Range(i + 1, 3);
                                if (i % 2 == 0)
                                {
                                    tempBtn.Find("Text").GetComponent<Text>().text = (result + offset).ToString() + "";
                                }
                                else
                                {
                                    tempBtn.Find("Text").GetComponent<Text>().text = (result - offset).ToString() + "";
                                }
                                break;
                            case 2:
                                offset = Random.Range(i + 1, randBei);
                                if (i % 2 == 0)
                                {
                                    tempBtn.Find("Text").GetComponent<Text>().text = (result + offset).ToString() + "";
                                }
                                else
                                {
                                    tempBtn.Find("Text").GetComponent<Text>().text = (result - offset).ToString() + "";
                                }
                                break;
                        }
                    }
                    else
                    {
                        // For results up to 10, even buttons append offset as digits; for
                        // example result 7 and offset 3 show "73".
                        int offset = Random.Range(i+1, randBei);
                        if (i % 2 == 0)
                        {
                            tempBtn.Find("Text").GetComponent<Text>().text =result.ToString()+ offset;
                        }
                        else
                        {
                            tempBtn.Find("Text").GetComponent<Text>().text = (result - offset).ToString() + "";
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// A right pick moves to the next stage if GameCalcs has it. Otherwise PassLevel gets a level
    /// one past the last stage, so the last stage is the one rewarded.
    /// </summary>
    public void BtnClick ( itemBtn nBtn)
    {
        if ((bool)nBtn.nData)
        {
            dicLevel++;
            if (SchoolMaster.Conf.ConfManager.Instance.GameCalcs.ContainsKey(dicLevel))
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
            errorCount--;
            transform.Find("ScoreT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("gameDesc2")) + errorCount.ToString();
            // Disabling the wrong button keeps it from costing a second try on the same question.
            nBtn.gameObject.GetComponent<Button>().interactable = false;
            // A wrong pick also restarts the countdown at the stage's full time.
            nTime = SchoolMaster.Conf.ConfManager.Instance.GameCalcs[dicLevel].time;
            if (errorCount <= 0)
            {
                PassLevel(dicLevel);
            }
            
        }
    }
    /// <summary>
    /// Called each second by InvokeRepeating. Example: with time 3 the label shows 2, 1, 0; at 0
    /// one try is spent and the same question gets a fresh countdown.
    /// </summary>
    void timer()
    {
        nTime -=1;
        transform.Find("clickT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("gameDesc1")) + nTime.ToString();
        if (nTime <= 0)
        {
            errorCount--;
            transform.Find("ScoreT").GetComponent<Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("gameDesc2")) + errorCount.ToString();
            if (errorCount <= 0)
            {
                PassLevel(dicLevel);
            }
            else
            {
                nTime = SchoolMaster.Conf.ConfManager.Instance.GameCalcs[dicLevel].time;
            }
        }
    }


    /// <summary>
    /// The parameter hides the field and holds the first uncleared stage. Level 1 means nothing was
    /// cleared, so only a one-button tip appears and no award is given. Otherwise the stage before
    /// it is awarded at once and offered again through BackDouble.
    /// </summary>
    public void  PassLevel ( int dicLevel)
    {
        CancelInvoke("timer");
        if (dicLevel == 1)
        {
            TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("gameDesc3")));
        }
        else
        {
            int tempLevel = dicLevel - 1;
            SchoolMaster.Conf.GameCalc tempGameCalc = SchoolMaster.Conf.ConfManager.Instance.GameCalcs[tempLevel];
            string body = string.Format(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("gameDesc4")), tempGameCalc.effect_desc);
            // tempLevel is passed as the button data and read back as an int in BackDouble.
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("TipsDesc")), body, BackDouble, tempLevel);
            Award(tempLevel);
        }
        Close();
    }

    /// <summary>
    /// Reads the level stored as button data by PassLevel and records the click stat. If no
    /// rewarded ad is ready, it shows a message and stops. Otherwise the lambda captures nLevel so
    /// the ad callback knows which stage to award.
    /// </summary>
    public void BackDouble(itemBtn nBtn)
    {
        int nLevel = (int)nBtn.nData;
        CallUmeng.Instance.AppendStat("clickAD1" , 1);
        if (!AdsControl.Instance.CanReward())
        {
            // 弹频条
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("adsDesc1")));
            return;
        }
        AdsControl.Instance.ShowReward(
            (string name, AdvertType type) => { OnAdsCallback(name, type,nLevel); }
        );
    }
    /// <summary>
    /// 激励视频播放完毕后回调
    /// </summary>
    /// <param name="name">广告位置名</param>
    /// <param name="type">广告类型</param>
    private void OnAdsCallback(string name, AdvertType type,int nLevel)
    {
        // Only a callback of type Reward grants the second award; any other type shows a message
        // and records a close stat.
        if (type == AdvertType.Reward)
        {
            Award(nLevel);
            CallUmeng.Instance.AppendStat("showAD1" , 1);
        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("adsDesc2")));
            CallUmeng.Instance.AppendStat("closeAD1" ,1);
        }
    }

    /// <summary>
    /// Applies the given stage's GameCalc entry to the school through AddEffect; dicLevel must be a
    /// GameCalcs key.
    /// </summary>
    public void Award ( int dicLevel)
    {
        Debug.Log("发放奖励:" + dicLevel.ToString());
        StageManager.Instance.School.AddEffect(-1, SchoolMaster.Conf.ConfManager.Instance.GameCalcs[dicLevel], 1.0f);
    }
}
