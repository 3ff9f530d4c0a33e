/*
 * Lists teacher counts at three levels for each college, one row per college key in the given
 * dictionary, labelled with names from the config. All rows are hidden first and then reused by
 * position. The first child is cloned for any extra colleges, so itemParent needs at least one
 * child.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using UnityEngine.UI;
namespace SchoolMaster
{
    public class TeacjerPromotionPanel : FormControl
    {
        public Transform itemParent;
        /// <summary>
        /// key专业ID ，value字典key老师等级，value 该专业该等级老师数量
        /// </summary>
        /// <param name="dict"></param>
        public void InitUI(Dictionary<int, Dictionary<int, int>> dict = null)
        {
            // Hiding every row first means that a smaller dictionary than on the last call leaves
            // no stale rows behind.
            for (int j = 0; j < itemParent.childCount; j++)
            {
                itemParent.GetChild(j).gameObject.SetActive(false);
            }
            int i = 0;
            // Without a dictionary (the declared default) no row is shown.
            foreach (var val in dict ?? new Dictionary<int, Dictionary<int, int>>())
            {
                Transform nTrans = null;
                if (i < itemParent.childCount)
                {
                    nTrans = itemParent.GetChild(i);
                }
                else
                {
                    nTrans = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                    nTrans.SetParent(itemParent);
                    nTrans.localScale = new Vector3(1, 1, 1);
                }
                nTrans.gameObject.SetActive(true);
                nTrans.Find("nameT").GetComponent<Text>().text = ConfManager.Instance.CollegeItems[val.Key].name;
                // Levels 1, 2 and 3 each fill a fixed label and show 0 when missing, so {5: {1:3,
                // 3:1}} gives a row named for college 5 that reads 3, 0 and 1. Any other keys in
                // the inner dictionary are not shown.
                if (val.Value.ContainsKey(1))
                {
                    nTrans.Find("bkT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[1].name + ":" + val.Value[1];
                }
                else
                {
                    nTrans.Find("bkT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[1].name + ":" + 0;
                }
                if (val.Value.ContainsKey(2))
                {
                    nTrans.Find("yjsT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[2].name + ":" + val.Value[2];
                }
                else
                {
                    nTrans.Find("yjsT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[2].name + ":" + 0;
                }
                if (val.Value.ContainsKey(3))
                {
                    nTrans.Find("bsT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[3].name + ":" + val.Value[3];
                }
                else
                {
                    nTrans.Find("bsT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[3].name + ":" + 0;
                }
                i++;
            }
        }
    }
}
