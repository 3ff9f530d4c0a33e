/*
 * Manages the school's business slots. Each entry in BusinessMgr.Datas becomes a row showing
 * either an open shop, with popularity, profit and a stop button, or an empty slot, with a search
 * cost and a find button. Adding a slot goes through BuildBtn, a confirm dialog and then YesBuild.
 * Filling a slot goes through FindClick, which draws a random shop offer, then a confirm dialog
 * and YesFind. Stopping a shop goes through StopClick. Every action that changes data ends by
 * calling InitUI so the rows and totals are redrawn. Row buttons carry their slot key through
 * itemBtn data.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine.UI;
using DG.Tweening;
using static ConfigType;
using SchoolMaster;


public class BusinessPanel : FormControl
{
    public Transform itemParent;
   
    private void Awake()
    {
        // The help text is set once on Awake, not on each refresh.
        transform.Find("desc").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BusinessHelpDesc"));
    }

    //初始化
    public void InitUI()
    {
        BusinessMgr nMgr = StageManager.Instance.School.BusinessMgr;
        Dictionary<int, BusinessData> datas = nMgr.Datas;

        // When the manager reports 达到上限, the build button is relabeled "Max" and disabled.
        if (StageManager.Instance.School.BusinessMgr.CanExpend() == ErrorCode.达到上限)
        {
            transform.Find("buildBtn/Text").GetComponent<Text>().text = "Max";
            transform.Find("buildBtn").GetComponent<Button>().interactable = false;
        }
        
        transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) + DescribeTool.ValueAddUnit(nMgr.KeepCost());
        transform.Find("ProfitT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ProfitDesc1")) + DescribeTool.ValueAddUnit(nMgr.GetProfit());
        transform.Find("bPriceT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("SpendDesc1")) + DescribeTool.ValueAddUnit(nMgr.ExpendCost());
        transform.Find("StoreT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("BusinessNumber")) + DescribeTool.ValueAddUnit(datas.Count);

        int i = 0;
        // Rows follow the enumeration order of Datas. Extra rows are cloned from child 0, so
        // itemParent needs at least one child.
        foreach (KeyValuePair<int, BusinessData> pair in datas)
        {

            Transform tran = null;
            if (i < itemParent.childCount)
            {
                tran = itemParent.GetChild(i);
            }
            else
            {
                tran = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                tran.SetParent(itemParent);
                tran.localScale = new Vector3(1, 1, 1);
            }
            tran.gameObject.SetActive(true);

            BusinessData data = pair.Value;

            if (data.HasShop())
            {
                tran.Find("nameT").GetComponent<Text>().text = data.ShopName();
                tran.Find("rqT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("MoodDesc")) + data.Popular.Intv.ToString();
                tran.Find("syT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ProfitDesc")) + data.Profit.ToString();
                tran.Find("xhT").GetComponent<Text>().text = "";
                tran.Find("zzBtn").gameObject.SetActive(true);
                tran.Find("zsBtn").gameObject.SetActive(false);
                // The slot key is stored in the button and comes back as nBtn.nData in StopClick.
                tran.Find("zzBtn").GetComponent<itemBtn>().InitBtn(StopClick, pair.Key);
            }
            else
            {
                tran.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc13"));
                tran.Find("rqT").GetComponent<Text>().text = "";
                tran.Find("syT").GetComponent<Text>().text = "";
                tran.Find("xhT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc15")) + DescribeTool.ValueAddUnit(data.FindCost());
                tran.Find("zzBtn").gameObject.SetActive(false);
                tran.Find("zsBtn").gameObject.SetActive(true);
                // The empty slot's key is likewise handed to FindClick through the button.
                tran.Find("zsBtn").GetComponent<itemBtn>().InitBtn(FindClick, pair.Key);
            }
            i++;
        }
    }

    //添加店铺
    public void BuildBtn()
    {
        ErrorCode code = StageManager.Instance.School.BusinessMgr.CanExpend();
        // Only 正确 opens the confirm dialog. Any other code is passed to ShowErorrCode.
        if (code == ErrorCode.正确)
        {
            long cost = StageManager.Instance.School.BusinessMgr.ExpendCost();
            string tips1 = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("BuildDesc5")), DescribeTool.ValueAddUnit(cost));
            // YesBuild is the confirm callback, and it is passed no data.
            TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), tips1, YesBuild, null);
        }
        else
            ShowErorrCode(code);
    }
    public void YesBuild(itemBtn nBtn)
    {
        StageManager.Instance.School.BusinessMgr.DoExpend();
        InitUI();
    }

    public void StopClick(itemBtn nBtn)
    {
        // nData is unboxed to int, so it must hold the boxed key set at InitBtn.
        int key = (int)nBtn.nData;
        StageManager.Instance.School.BusinessMgr.Datas[key].DelShop();
        InitUI();
    }
    public void FindClick(itemBtn nBtn)
    {
        int key = (int)nBtn.nData;
        BusinessData data = StageManager.Instance.School.BusinessMgr.GetData(key);
        // Any code other than 正确 is shown as its enum name, and the method returns before DoFind.
        ErrorCode code = data.CanFind();
        if(code != ErrorCode.正确)
        {
            PanelAnima.nInstace.ShowText1(code.ToString());
            return;
        }
        // DoFind runs before the offer is shown, so it has taken effect even if the player
        // declines. Only YesFind adds the shop.
        data.DoFind();

        int itype2 = 0;
        int iration = 0;
        int iprice = 0;
        // RandomShop returns the shop name and gives its type, ration and price through out
        // parameters.
        string name =  StageManager.Instance.School.BusinessMgr.RandomShop(out itype2, out iration, out iprice);


        // The order is fixed as [slot key, type, ration, price], and YesFind reads it back by
        // these positions.
        List<int> datas = new List<int>();
        datas.Add(key);
        datas.Add(itype2);
        datas.Add(iration);
        datas.Add(iprice);

       // iprice fills two format arguments, the second and third, after the name.
       string tips2 = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc14")), name, iprice, iprice);
       TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), tips2, YesFind, datas);
    }
    public void YesFind(itemBtn nBtn)
    {
        List<int> datas = (List<int>)nBtn.nData;
        // The offered shop goes into the slot whose key was stored first in the list.
        StageManager.Instance.School.BusinessMgr.Datas[datas[0]].AddShop(datas[1], datas[2], datas[3]);
        InitUI();
    }
}
