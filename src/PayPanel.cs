/*
 * Builds the spending statistics list under zpParent from the current school's managers, one row
 * per figure, each row showing a configured name and a signed amount. InitUI walks the configured
 * sheet items twice: the first pass writes expense rows prefixed with "-", the second writes
 * income rows prefixed with "+". As a result, every expense row comes before every income row,
 * whatever order the items arrive in. Both passes share one running index that GetParentObj maps
 * to a child row, cloning the first child when the list runs short.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消费统计面板
/// </summary>
public class PayPanel : FormControl
{
    /// <summary>
    /// Row container; each child needs descendants named "nameT" and "coinT" carrying Text
    /// components, and at least one child must exist to serve as the clone source.
    /// </summary>
    public Transform zpParent;
    public void InitUI() {
        ConfManager cMgr = ConfManager.Instance;
        SchoolData schoolData = StageManager.Instance.School;

        // 设施设备
        ICollection<SheetItem>  items = cMgr.SheetItems.Values; 
        // Counts rows filled so far across both passes and is also the slot for the next row, so
        // it is never reset between the loops.
        int nIndex = 0;
        foreach (SheetItem item in items)
        {
            // Ids 1 to 7 and 15 show a facility manager's KeepCost, 9 shows teacher wages and 16
            // the government refund; any other id writes nothing in this pass.
            switch (item.id)
            {
                case 1: Transform t1 = GetParentObj(nIndex);
                                        t1.Find("nameT").GetComponent<Text>().text = item.name;
                                        t1.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.CanteenMgr.KeepCost());
                                        nIndex++; break;
                case 2: Transform t2 = GetParentObj(nIndex);
                    t2.Find("nameT").GetComponent<Text>().text = item.name;
                    t2.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.DormtryMgr.KeepCost());
                    nIndex++; break;
                case 3: Transform t3 = GetParentObj(nIndex);
                    t3.Find("nameT").GetComponent<Text>().text = item.name;
                    t3.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.LogistcMgr.KeepCost());
                    nIndex++; break;
                case 4: Transform t4 = GetParentObj(nIndex);
                    t4.Find("nameT").GetComponent<Text>().text = item.name;
                    t4.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.LibraryMgr.KeepCost());
                    nIndex++; break;
                case 5: Transform t5 = GetParentObj(nIndex);
                    t5.Find("nameT").GetComponent<Text>().text = item.name;
                    t5.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.StadiumMgr.KeepCost());
                    nIndex++; break;
                case 6: Transform t6 = GetParentObj(nIndex);
                    t6.Find("nameT").GetComponent<Text>().text = item.name;
                    t6.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.ServiceMgr.KeepCost());
                    nIndex++; break;
                case 7: Transform t7 = GetParentObj(nIndex);
                    t7.Find("nameT").GetComponent<Text>().text = item.name;
                    t7.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.AssociaMgr.KeepCost());
                    nIndex++; break;
                case 15: Transform t15 = GetParentObj(nIndex);
                    t15.Find("nameT").GetComponent<Text>().text = item.name;
                    t15.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.BusinessMgr.KeepCost());
                    nIndex++; break;
                case 9: Transform t9 = GetParentObj(nIndex);
                    t9.Find("nameT").GetComponent<Text>().text = item.name;
                    t9.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.CollegeMgr.GetTchWage());
                    nIndex++; break;
                // Id 8 expands into one row per college rather than one row in total; with three
                // colleges it fills three rows and advances the index by three, and with none it
                // fills no row.
                case 8:
                    foreach (CollegeData collegeData in schoolData.CollegeMgr.Datas.Values)
                    {
                        Transform tf = GetParentObj(nIndex);
                        // The label joins the college's configured name, looked up by its
                        // Attr.Ident, with the sheet item's name.
                        tf.Find("nameT").GetComponent<Text>().text = cMgr.CollegeItems[collegeData.Attr.Ident].name + item.name;
                        tf.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(collegeData.KeepCost());
                        nIndex++;
                    }
                    break;
                case 16: Transform t16 = GetParentObj(nIndex);
                    t16.Find("nameT").GetComponent<Text>().text = item.name;
                    t16.Find("coinT").GetComponent<Text>().text = "-" + DescribeTool.ValueAddUnit(schoolData.GovernMgr.GetRefund());
                    nIndex++; break;

                default:break;
            }
        }

        // 收入
        foreach (SheetItem item in items)
        {
            // Only ids 10 to 14 and 17 are income; expense ids fall to default here, so no sheet
            // item produces two rows.
            switch (item.id)
            {
                case 10: Transform t10 = GetParentObj(nIndex);
                    t10.Find("nameT").GetComponent<Text>().text = item.name;
                    t10.Find("coinT").GetComponent<Text>().text = "+" + DescribeTool.ValueAddUnit(schoolData.CanteenMgr.MonthRent());
                    nIndex++; break;
                case 11: Transform t11 = GetParentObj(nIndex);
                    t11.Find("nameT").GetComponent<Text>().text = item.name;
                    t11.Find("coinT").GetComponent<Text>().text = "+" + DescribeTool.ValueAddUnit(schoolData.CanteenMgr.GetLastfit());
                    nIndex++; break;
                case 12: Transform t12 = GetParentObj(nIndex);
                    t12.Find("nameT").GetComponent<Text>().text = item.name;
                    t12.Find("coinT").GetComponent<Text>().text = "+" + DescribeTool.ValueAddUnit(schoolData.StadiumMgr.GetLastfit());
                    nIndex++; break;
                case 13: Transform t13 = GetParentObj(nIndex);
                    t13.Find("nameT").GetComponent<Text>().text = item.name;
                    t13.Find("coinT").GetComponent<Text>().text = "+" + DescribeTool.ValueAddUnit(schoolData.BusinessMgr.GetLastfit());
                    nIndex++; break;
                case 14: Transform t14 = GetParentObj(nIndex);
                    t14.Find("nameT").GetComponent<Text>().text = item.name;
                    t14.Find("coinT").GetComponent<Text>().text = "+" + DescribeTool.ValueAddUnit(schoolData.GovernMgr.GetSubsidy());
                    nIndex++; break;
                case 17: Transform t17 = GetParentObj(nIndex);
                    t17.Find("nameT").GetComponent<Text>().text = item.name;
                    t17.Find("coinT").GetComponent<Text>().text = "+" + DescribeTool.ValueAddUnit(schoolData.CollegeMgr.GetLastshr());
                    nIndex++; break;
                default: break;
            }
        }
        // Rows past the ones filled now are hidden, as an earlier fill may have used more.
        for (int i = nIndex; i < zpParent.childCount; i++)
            zpParent.GetChild(i).gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the row for a slot: an existing child when the slot is within range, otherwise a new
    /// copy of the first child appended at the end. Callers advance the slot by one at a time, so a
    /// clone always lands exactly at that index; with five children, slot 5 becomes the sixth
    /// child.
    /// </summary>
    public Transform GetParentObj(int nIndex)
    {
        Transform t = null;
        if (nIndex < zpParent.childCount)
        {
            t = zpParent.GetChild(nIndex);
        }
        else
        {
            // A clone starts with the texts of child 0 until the caller overwrites them.
            t = GameObject.Instantiate(zpParent.GetChild(0).gameObject).transform;
            t.SetParent(zpParent);
            // SetParent keeps the world transform by default, which can alter local scale under a
            // scaled parent, so scale is reset to one.
            t.localScale = new Vector3(1f, 1f, 1f);
        }
        // A reused row may have been hidden by an earlier, longer fill, so it is switched back on
        // here.
        t.gameObject.SetActive(true);
        // Names the row after its slot, such as "3".
        t.name = nIndex.ToString();
        return t;
    }
}
