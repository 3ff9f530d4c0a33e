/*
 * Drives the settings panel: it shows and copies contact strings fetched from
 * ServerSDK.CallServer, switches between an ad tab and a ranking tab, and hands other buttons to
 * the server SDK or to scene loading. InitUI fills the contact fields that the copy buttons later
 * read. RankClick fetches the leaderboard over the network on every press and fills the prepared
 * rows under phParent.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 系统设置界面
/// </summary>
public class SystemPanel : FormControl
{
    public Text dicVersionT;    //版本号
    public Text newVersionT;    //更新按钮
    public Text qqT;           //qq号码
    public Text wxT;           //微信
    public Text dyT;           //抖音
    public Transform gdPanel;   //广点通广告
    public Transform phPanel;   //排行榜
    public Transform phParent;  //排行保存的值

    /// <summary>
    /// Set by InitUI and read by the copy methods; they hold null until InitUI runs.
    /// </summary>
    private string qqValue;    //qq号码
    private string wxValue;    //微信
    private string dyValue;    //抖音

    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitUI()
    {
        qqValue = ServerSDK.CallServer.Instance.QqGroup;
        dyValue = ServerSDK.CallServer.Instance.DyNumber;
        wxValue = ServerSDK.CallServer.Instance.WxPublic;

        qqT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("contactDesc1")) + qqValue;
        wxT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("contactDesc2")) + wxValue;
        dyT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("contactDesc3")) + dyValue;
        // The panel always opens on the ad tab.
        GDClick();
    }

    /// <summary>
    /// 复制QQ
    /// </summary>
    public void CopyQQ()
    {
        // Copies the stored value rather than the label text, so the localized prefix is left out.
        CopyControy.OnClickCopyText(qqValue);
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("CopyDesc")));
    }

    /// <summary>
    /// 复制微信
    /// </summary>
    public void CopyWX()
    {
        CopyControy.OnClickCopyText(wxValue);
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("CopyDesc")));
    }

    /// <summary>
    /// 复制抖音
    /// </summary>
    public void CopyDY()
    {
        CopyControy.OnClickCopyText(dyValue);
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("CopyDesc")));
    }

    /// <summary>
    /// 更新按钮按下
    /// </summary>
    public void UpdateClick()
    {
        ServerSDK.CallServer.Instance.ShowVersion();
    }

    /// <summary>
    /// 广点按钮按下
    /// </summary>
    public void GDClick()
    {
        // Only one of the two panels is visible, and the shown tab's button is disabled so it
        // reads as selected.
        gdPanel.gameObject.SetActive(true);
        phPanel.gameObject.SetActive(false);
        transform.Find("phsBtn").GetComponent<Button>().interactable = true;
        transform.Find("gdBtn").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// 排行按钮按下
    /// </summary>
    public void RankClick()
    {
        gdPanel.gameObject.SetActive(false);
        phPanel.gameObject.SetActive(true);
        transform.Find("phsBtn").GetComponent<Button>().interactable = false;
        transform.Find("gdBtn").GetComponent<Button>().interactable = true;

        // Each press sends a new request. The callback runs later, after the tab switch above has
        // already happened.
        NetworkTool.AsyncGet(this, StageManager.Instance.SaveUrl(0), delegate (bool flag, string data)
        {
            // On failure a notice is shown, and the rows keep whatever an earlier reply put there.
            if (!flag)
            {
                PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc16")));
                return;
            }

            // The reply must be a JSON object with rank and ranks. Each ranks entry needs name,
            // time, score and level keys, and int.Parse throws if time or level is not an integer.
            Hashtable value = MiniJson.jsonDecode(data) as Hashtable;
            var nSelfRank = value["rank"].ToString();
            var nGongXiang = value["ranks"] as ArrayList;
            phPanel.Find("Text").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("rankDesc")) + nSelfRank.ToString();

            // Rows past this reply's entries are hidden, as an earlier reply may have held more.
            for (int i = nGongXiang.Count; i < phParent.childCount; i++)
                phParent.GetChild(i).gameObject.SetActive(false);
            for (int i = 0; i < nGongXiang.Count; i++)
            {
                // Entries beyond the number of prepared rows are dropped.
                if (i >= phParent.childCount)
                    break;
                Hashtable dicData = nGongXiang[i] as Hashtable;
                Transform trf = phParent.GetChild(i);
                trf.gameObject.SetActive(true);
                trf.Find("nameT").GetComponent<Text>().text = dicData["name"].ToString() + LanguageTool.Get(ConfManager.Instance.GetShowDesc("SchoolDesc"));
                // The rank shown is the entry's position in the list plus one, not a value read
                // from the reply.
                trf.Find("rankT").GetComponent<Text>().text = (i + 1) + "";
                int nH = 0;
                int nM = 0;
                int nS = 0;
                // CommonTool.IntToTime splits the time value into hours, minutes and seconds,
                // which fill the TimeDesc format.
                CommonTool.IntToTime(int.Parse(dicData["time"].ToString()), out nH, out nM, out nS);
                trf.Find("timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc")), nH, nM, nS);
                trf.Find("scoreT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("scoreDesc")) + dicData["score"].ToString();

                int nLevel = int.Parse(dicData["level"].ToString());
                // level is used as a key into SchoolLevels.
                trf.Find("levelT").GetComponent<Text>().text = ConfManager.Instance.SchoolLevels[nLevel].name;
            }

        });
    }

    /// <summary>
    /// 推荐游戏按钮按下
    /// </summary>
    public void RecommendClick()
    {
        ServerSDK.CallServer.Instance.ShowGameList();
    }

    /// <summary>
    /// 返回主界面
    /// </summary>
    public void ReturnClick()
    {
        // Saving is forced first because loading main replaces the current scene, and this panel
        // with it.
        StageManager.Instance.School.StorageMgr.ForceSave();

        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// 论坛按钮按下
    /// </summary>
    public void ForumClick()
    {
        // Shows a fixed notice and opens nothing.
        PanelAnima.nInstace.ShowText1("暂未开放!");
    }

}
