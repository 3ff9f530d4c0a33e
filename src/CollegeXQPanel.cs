/*
 * Builds one list row for each configured college that has live data in the school's college
 * manager. Each row shows the college's name, student and teacher counts, kind name, and either a
 * building notice or its founding date. The upkeep of the shown colleges is totalled into a
 * footer. Rows are reused by position, and each row's detail button routes through XQClick to the
 * shared college button controller.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;

public class CollegeXQPanel : FormControl
{
    public Transform itemParent;
    public void InitUI()
    {
        var mCollegeItems = ConfManager.Instance.CollegeItems;
        var count = 0;
        var cost = 0;

        foreach (var itemKV in mCollegeItems)
        {
            var item = itemKV.Value;
            CollegeData cData = StageManager.Instance.School.CollegeMgr.GetData(item.id);
            if (cData != null)
            {
                Transform it = null;
                // Reuse the child at the running count; past the end, clone child 0, so the parent
                // needs at least one template row. With 3 children and 5 colleges with data, rows
                // 0 to 2 are reused and two clones are appended.
                if (count < itemParent.childCount)
                {
                    it = itemParent.GetChild(count);
                }
                else
                {
                    it = Instantiate(itemParent.GetChild(0).gameObject).transform;
                    it.SetParent(itemParent);
                    // SetParent keeps world scale by default, so the local scale is forced back to
                    // 1.
                    it.localScale = new Vector3(1f, 1f, 1f);
                }
                it.gameObject.SetActive(true);
                it.Find("nameT").GetComponent<Text>().text = item.name;

                // Only colleges that got a row add to the upkeep, since configs without data are
                // skipped.
                cost += cData.KeepCost();

                it.Find("xsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("StudentDesc")) + ":" + DescribeTool.ValueAddUnit(cData.StudentMgr.GetCount());
                it.Find("lsT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TeacherDesc")) + ":" + cData.TeacherMgr.GetCount().ToString();
                it.Find("levelT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.CollegeKinds[item.kind].name);
                // A college in the Build state shows the arrangeDesc text; otherwise Birth is
                // split into year, month and day and formatted.
                if (cData.Build.State == BuildState.Build)
                {
                    it.Find("typeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("arrangeDesc"));
                }
                else
                {
                    int year; int month; int day;
                    CommonTool.IntToTime(cData.Attr.Birth, out year, out month, out day);
                    it.Find("typeT").GetComponent<Text>().text = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc")), year, month, day) + " " + LanguageTool.Get(ConfManager.Instance.GetShowDesc("establishDesc"));
                }
                it.Find("XQBtn").GetComponent<itemBtn>().InitBtn(XQClick, item.id);
                count++;
            }
        }
        transform.Find("UpkeepText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc")) + DescribeTool.ValueAddUnit(cost);
    }
    /// <summary>
    /// The clicked button's data holds the college id; the button is handed to the shared
    /// controller that opens the detail view.
    /// </summary>
    public void XQClick(itemBtn nBtn)
    {
        var tData = (int)nBtn.nData;
        CollegeBtns.nInstace.ShowCollegeXQ(nBtn);

    }
}
