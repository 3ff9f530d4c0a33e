/*
 * Lets the player choose which activities are switched on, and applies the choice only when it is
 * confirmed. InitUI copies the currently active IDs into saveClick and builds a row for each
 * activity that GovernMgr.CanHold accepts. OpenClick and CloseClick flip a row's buttons and edit
 * only saveClick. YesClick closes the panel and passes saveClick to Activity.Reset; the next
 * InitUI starts again from the stored set.
 */
using SchoolMaster.Conf;
using SchoolMaster.Data;
using System.Collections.Generic;
using UnityEngine;


public class ActivityPanel : FormControl
{
    public Transform itemParent;

    /// <summary>
    /// Working copy of the active activity IDs. InitUI builds a new set from
    /// governmgr.Activity.Datas, so toggling rows never changes that data before YesClick.
    /// </summary>
    HashSet<int> saveClick = new HashSet<int>();

    public void InitUI()
    {
        var confm = ConfManager.Instance;
        var items = confm.ActivityItems;
        int index = 0;

        var governmgr = StageManager.Instance.School.GovernMgr;
        var year = governmgr.Root.TimeMgr.CurrentYear;
        var level = StageManager.Instance.School.Attr.Level.Value;
        this.saveClick = new HashSet<int>(governmgr.Activity.Datas);

        // Same row pooling as the achievement lists: all rows are hidden, reused by index, and the
        // first child is cloned as a template when more rows are needed.
        for (int i = 0; i < this.itemParent.childCount; i++)
        {
            this.itemParent.GetChild(i).gameObject.SetActive(false);
        }

        foreach (var item in items)
        {
            var temp = item.Value;
            if (!governmgr.CanHold(temp))
            {
                // Skipped activities don't advance index, so the visible rows stay packed with no
                // gaps.
                continue;
            }

            Transform row = null;
            if (index < this.itemParent.childCount)
                row = this.itemParent.GetChild(index);
            else
            {
                row = GameObject.Instantiate(this.itemParent.GetChild(0).gameObject).transform;
                row.SetParent(this.itemParent);
                row.localScale = new Vector3(1f, 1f, 1f);
            }
            row.gameObject.SetActive(true);
            row.Find("nameT").GetComponent<UnityEngine.UI.Text>().text = temp.name;
            // The cost is looked up by the school's level and the activity ID. The date shown is
            // the current year plus add_year, with the activity's configured month and day.
            row.Find("coinT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(confm.GetShowDesc("SpendDesc")) + DescribeTool.ValueAddUnit(confm.ActivityCosts[level][temp.id].cost);
            row.Find("timeT").GetComponent<UnityEngine.UI.Text>().text = string.Format(LanguageTool.Get(confm.GetShowDesc("TimeDesc")), year + temp.add_year, temp.hold_month, temp.hold_day);
            row.Find("descT").GetComponent<UnityEngine.UI.Text>().text = temp.desc;


            if(governmgr.Activity.Datas.Contains(temp.id))
            {
                row.Find("Panel/openBtn").gameObject.SetActive(false);
                row.Find("Panel/closeBtn").gameObject.SetActive(true);
            }
            else
            {
                row.Find("Panel/openBtn").gameObject.SetActive(true);
                row.Find("Panel/closeBtn").gameObject.SetActive(false);
            }
            // Both buttons carry the activity ID; which one is visible decides which action the
            // player can take.
            row.Find("Panel/openBtn").GetComponent<itemBtn>().InitBtn(OpenClick, item.Value.id);
            row.Find("Panel/closeBtn").GetComponent<itemBtn>().InitBtn(CloseClick, item.Value.id);
            index++;
        }
    }

    public void OpenClick(itemBtn btn)
    {
        int nID = (int)btn.nData;
        // The open and close buttons sit under the same Panel node, so the clicked button's parent
        // is used to find its partner.
        var panel = btn.transform.parent;
        panel.Find("openBtn").gameObject.SetActive(false);
        panel.Find("closeBtn").gameObject.SetActive(true);
        // HashSet ignores an ID that is already present, and Remove ignores one that is absent, so
        // repeated clicks are harmless.
        this.saveClick.Add(nID);
    }

    public void CloseClick(itemBtn btn)
    {
        int nID = (int)btn.nData;
        var panel = btn.transform.parent;
        panel.Find("openBtn").gameObject.SetActive(true);
        panel.Find("closeBtn").gameObject.SetActive(false);
        this.saveClick.Remove(nID);

    }

    public void YesClick()
    {
        this.Close();
        StageManager.Instance.School.GovernMgr.Activity.Reset(saveClick);
    }
}
