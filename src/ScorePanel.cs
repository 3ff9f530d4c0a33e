/*
 * Fills a list of name and score rows. When schoolID is 0, it walks the school-wide score config;
 * otherwise it walks the per-faculty config for the faculty with that id. Each config entry is
 * matched by id to one score source. COOPERATION and COLLEGE expand into one row per data entry.
 * Ids that no case handles add no row. A running index assigns rows in order, and GetParentObj
 * reuses an existing child or clones a new one.
 */
using UnityEngine.UI;
using UnityEngine;
using SchoolMaster.Conf;

public class ScorePanel : FormControl {
    public Transform zpParent;
    public void InitUI(int schoolID){
        // 0 means the whole school; any other value is used as a faculty key for
        // CollegeMgr.GetData.
        if(schoolID == 0){
            var confManager = ConfManager.Instance;
            var d = StageManager.Instance.School;
            // The next free row. It is advanced only when a row is filled, so the rows stay
            // contiguous in config order.
            var i = 0;
            // Rows follow the enumeration order of the config dictionary's values.
            foreach (var item in confManager.ScoreItem1s.Values)
            {
                var name = item.name;
                var id = item.id;
                switch(id){
                    case (int)ScoreType1.IMPACT:
                        var trfParent10 = GetParentObj(i);
                        trfParent10.Find("nameT").GetComponent<Text>().text = name;
                        trfParent10.Find("coinT").GetComponent<Text>().text = d.ImpactScore.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.REPUTE:
                        var trfParent11 = GetParentObj(i);
                        trfParent11.Find("nameT").GetComponent<Text>().text = name;
                        trfParent11.Find("coinT").GetComponent<Text>().text = d.ReputeScore.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.CCANTINE:
                        var trfParent1 = GetParentObj(i);
                        trfParent1.Find("nameT").GetComponent<Text>().text = name;
                        trfParent1.Find("coinT").GetComponent<Text>().text = d.CanteenMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.DORM:
                        var trfParent2 = GetParentObj(i);
                        trfParent2.Find("nameT").GetComponent<Text>().text = name;
                        trfParent2.Find("coinT").GetComponent<Text>().text = d.DormtryMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.LOGISTICS:
                        var trfParent3 = GetParentObj(i);
                        trfParent3.Find("nameT").GetComponent<Text>().text = name;
                        trfParent3.Find("coinT").GetComponent<Text>().text = d.LogistcMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.LIBRARY:
                        var trfParent4 = GetParentObj(i);
                        trfParent4.Find("nameT").GetComponent<Text>().text = name;
                        trfParent4.Find("coinT").GetComponent<Text>().text = d.LibraryMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.GYMNASIUM:
                        var trfParent5 = GetParentObj(i);
                        trfParent5.Find("nameT").GetComponent<Text>().text = name;
                        trfParent5.Find("coinT").GetComponent<Text>().text = d.StadiumMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.SERVES:
                        var trfParent6 = GetParentObj(i);
                        trfParent6.Find("nameT").GetComponent<Text>().text = name;
                        trfParent6.Find("coinT").GetComponent<Text>().text = d.ServiceMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.ASSOCIATION:
                        var trfParent7 = GetParentObj(i);
                        trfParent7.Find("nameT").GetComponent<Text>().text = name;
                        trfParent7.Find("coinT").GetComponent<Text>().text = d.AssociaMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType1.COOPERATION:
                        // The single config entry becomes one row per partnership. Each row's
                        // label comes from CooperaKinds for that partnership's kind, not from the
                        // config name.
                        foreach (var data in d.CooperaMgr.Datas.Values)
                        {
                            var trfParent8 = GetParentObj(i);
                            trfParent8.Find("nameT").GetComponent<Text>().text = confManager.CooperaKinds[data.Kind].name;
                            trfParent8.Find("coinT").GetComponent<Text>().text = data.Score.ValueAddUnit();
                            i++;
                        }
                        break;
                    case (int)ScoreType1.COLLEGE:
                        // Likewise, each faculty gets its own row, named from CollegeItems by its
                        // Ident. With three faculties, i advances by 3.
                        foreach (var v in d.CollegeMgr.Datas.Values)
                        {
                            var trfParent9 = GetParentObj(i);
                            trfParent9.Find("nameT").GetComponent<Text>().text = confManager.CollegeItems[v.Attr.Ident].name;
                            trfParent9.Find("coinT").GetComponent<Text>().text = v.Score.ValueAddUnit();
                            i++;
                        }
                        break;
                }
            }  

        }else{
            var confManager = ConfManager.Instance;
            // Every branch below reads from this one faculty's data.
            var d = StageManager.Instance.School.CollegeMgr.GetData(schoolID);
            var i = 0;
            // The per-faculty rows use ScoreItem2s, so their order and labels come from that
            // table.
            foreach (var item in confManager.ScoreItem2s.Values)
            {
                var name = item.name;
                var id = item.id;
                switch(id){
                    case (int)ScoreType2.Major:
                        var trfParent1 = GetParentObj(i);
                        trfParent1.Find("nameT").GetComponent<Text>().text = name;
                        trfParent1.Find("coinT").GetComponent<Text>().text = d.CbuildMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.SCORE:
                        var trfParent2 = GetParentObj(i);
                        trfParent2.Find("nameT").GetComponent<Text>().text = name;
                        trfParent2.Find("coinT").GetComponent<Text>().text = d.ArticleScore.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.PATEN:
                        var trfParent3 = GetParentObj(i);
                        trfParent3.Find("nameT").GetComponent<Text>().text = name;
                        trfParent3.Find("coinT").GetComponent<Text>().text = d.PatentMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.AWARDS:
                        var trfParent4 = GetParentObj(i);
                        trfParent4.Find("nameT").GetComponent<Text>().text = name;
                        trfParent4.Find("coinT").GetComponent<Text>().text = d.AwardsScore.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.PROJECT:
                        var trfParent5 = GetParentObj(i);
                        trfParent5.Find("nameT").GetComponent<Text>().text = name;
                        trfParent5.Find("coinT").GetComponent<Text>().text = d.ProjectMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.FACULTY:
                        var trfParent6 = GetParentObj(i);
                        trfParent6.Find("nameT").GetComponent<Text>().text = name;
                        trfParent6.Find("coinT").GetComponent<Text>().text = d.TeacherMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.OPTIONAL:
                        var trfParent7 = GetParentObj(i);
                        trfParent7.Find("nameT").GetComponent<Text>().text = name;
                        trfParent7.Find("coinT").GetComponent<Text>().text = d.ElectivMgr.Score.ValueAddUnit();
                        i++;
                        break;
                    case (int)ScoreType2.BASIC:
                        var trfParent8 = GetParentObj(i);
                        trfParent8.Find("nameT").GetComponent<Text>().text = name;
                        trfParent8.Find("coinT").GetComponent<Text>().text = d.SubjectMgr.Score.ValueAddUnit();
                        i++;
                        break;
                }
            }  
        }
    }

    /// <summary>
    /// Returns the row at nIndex and activates it. It reuses an existing child when there is one;
    /// otherwise it clones child 0 and appends the clone.
    /// </summary>
    public Transform GetParentObj(int nIndex){
        Transform trf = null;
        if(nIndex < zpParent.childCount){
                trf = zpParent.GetChild(nIndex);
            }else{
                // Cloning needs zpParent to have at least one child to act as the template. The
                // clone copies whatever text the template holds until the caller overwrites it.
                trf = GameObject.Instantiate(zpParent.GetChild(0).gameObject).transform;
                trf.SetParent(zpParent);
                // Resets scale after SetParent, which keeps world scale by default, so the clone
                // matches its siblings.
                trf.localScale = new Vector3(1, 1, 1);
            }
        // Activates the row because reused rows may have been hidden earlier.
        trf.gameObject.SetActive(true); 
        return trf;
    }
}
