/*
 * Lists every configured contest that the governance manager lets the school join. Each row shows
 * the cost at the school's level, the date, the description and the chance. The open and close
 * buttons only edit a local copy of the joined contest ids. YesClick closes the panel and passes
 * that set to the contest data's Reset. Toggles made without YesClick are dropped, because the
 * next InitUI copies the saved list again.
 */
using SchoolMaster.Conf;
using SchoolMaster.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompetitionPanel : FormControl
{
    public Transform itemParent;
    /// <summary>
    /// Pending set of joined contest ids; InitUI reloads it from the saved list and the click
    /// handlers edit it.
    /// </summary>
    private HashSet<int> saveClick = new HashSet<int>();

    public void InitUI()
    {
        var mContestItem = ConfManager.Instance.ContestItems;
        var count = 0;
        var govern = StageManager.Instance.School.GovernMgr;
        var year = govern.Root.TimeMgr.CurrentYear;
        var level = StageManager.Instance.School.Attr.Level.Value;
        saveClick = new HashSet<int>(govern.Contest.Datas);
        // All rows are hidden first so rows from a longer earlier list do not stay visible; rows
        // are then reused or cloned from child 0.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        foreach (var itemKV in mContestItem)
        {
            var item = itemKV.Value;
            if (govern.CanJoin(item))
            {
                Transform it = null;
                if (count < itemParent.childCount)
                {
                    it = itemParent.GetChild(count);
                }
                else
                {
                    it = Instantiate(itemParent.GetChild(0).gameObject).transform;
                    it.SetParent(itemParent);
                    it.localScale = new Vector3(1f, 1f, 1f);
                }
                it.gameObject.SetActive(true);
                AssociaData associaData = govern.Root.AssociaMgr.GetData(item.id);
                it.Find("nameT").GetComponent<Text>().text = item.name;
                // Cost is looked up by the school's current level first, then by contest id.
                it.Find("coinT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("SpendDesc")) + DescribeTool.ValueAddUnit(ConfManager.Instance.ContestCosts[level][item.id].cost);
                // The year is offset from the current game year: with current year 3 and add_year
                // 1 the contest shows year 4, with its fixed month and day.
                it.Find("timeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc")), year + item.add_year, item.hold_month, item.hold_day);
                it.Find("descT").GetComponent<Text>().text = item.desc;
                // The chance comes from the level row of the association whose id equals the
                // contest id, divided by 100; a contest_rate of 2500 shows 25. This needs
                // association data for that id.
                it.Find("stT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ChanceDesc")) + (ConfManager.Instance.AssociaLevels[item.id][associaData.Level].contest_rate / 100f).ToString();
                if (govern.Contest.Datas.Contains(item.id))
                {
                    it.Find("Panel/openBtn").gameObject.SetActive(false);
                    it.Find("Panel/closeBtn").gameObject.SetActive(true);
                }
                else
                {
                    it.Find("Panel/openBtn").gameObject.SetActive(true);
                    it.Find("Panel/closeBtn").gameObject.SetActive(false);
                }
                it.Find("Panel/openBtn").GetComponent<itemBtn>().InitBtn(OpenClick, item.id);
                it.Find("Panel/closeBtn").GetComponent<itemBtn>().InitBtn(CloseClick, item.id);
                count++;
            }
        }
    }
    public void OpenClick(itemBtn btn)
    {
        int nData = (int)btn.nData;
        // Both buttons sit under the same parent, so the sibling is found by name there. Adding an
        // id that is already present, or removing one that is absent, leaves the set unchanged.
        Transform tran = btn.transform.parent;
        tran.Find("openBtn").gameObject.SetActive(false);
        tran.Find("closeBtn").gameObject.SetActive(true);
        saveClick.Add(nData);
    }
    public void CloseClick(itemBtn btn)
    {
        int nData = (int)btn.nData;
        Transform tran = btn.transform.parent;
        tran.Find("openBtn").gameObject.SetActive(true);
        tran.Find("closeBtn").gameObject.SetActive(false);
        saveClick.Remove(nData);
    }
    public void YesClick()
    {
        Close();
        StageManager.Instance.School.GovernMgr.Contest.Reset(saveClick);
    }
}
