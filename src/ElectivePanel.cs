/*
 * Lists every elective course now running in the school's colleges, one row each. Colleges come
 * from the college build config, and those the school has not built are skipped. Each row shows
 * the college name, the course name and its time, with the time split into hours, minutes and
 * seconds by CommonTool.IntToTime. Rows are reused by position or cloned from the first child, and
 * the footer shows how many were filled.
 */
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;


//选修课程界面
public class ElectivePanel : MonoBehaviour
{
    public Transform itemParent;


    public void InitUI()
    {
        var tData = ConfManager.Instance.BuildItem2s[(int)BuildType.College];

        int index = 0;
        // All rows are hidden first, so rows left from a longer earlier list stay hidden.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        foreach(var temp in tData)
        {
            // Config entries for colleges the school does not own are skipped.
            if (StageManager.Instance.School.CollegeMgr.Datas.ContainsKey(temp.Key))
            {
                var tItem = temp.Value;
                foreach (var temp1 in StageManager.Instance.School.CollegeMgr.GetData(tItem.id).ElectivMgr.Info.Datas)
                {



                    Transform tableTransform = null;
                    if (index < itemParent.childCount)
                    {
                        tableTransform = itemParent.GetChild(index);
                    }
                    else
                    {
                        tableTransform = Instantiate(itemParent.GetChild(0).gameObject).transform;
                        tableTransform.SetParent(itemParent);
                        tableTransform.localScale = Vector3.one;
                    }

                    tableTransform.gameObject.SetActive(true);

                    // Each running elective's key selects its course config; its value is the time
                    // passed to IntToTime.
                    var tTempItem = ConfManager.Instance.ElectivItem1s[temp1.Key];

                    //设置名字
                    tableTransform.Find("collegeNameT").GetComponent<Text>().text = tItem.name;
                    tableTransform.Find("nameT").GetComponent<Text>().text = tTempItem.name;

                    int hour = 0;
                    int min = 0;
                    int sec = 0;
                    CommonTool.IntToTime(temp1.Value, out hour, out min, out sec);
                    tableTransform.Find("timeT").GetComponent<Text>().text=string.Format(
                        LanguageTool.Get(ConfManager.Instance.GetShowDesc("TimeDesc4")),hour, min, sec);

                    index++;
                }

            }
        }

        // index ends as the number of running electives shown.
        transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("NumberDesc")) + index.ToString();
    }
}
