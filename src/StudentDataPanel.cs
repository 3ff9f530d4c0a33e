/*
 * Shows one student record's attributes and level counts as rows under itemParent. The first five
 * children are fixed slots in order: feel, pressure, power, quality and study. Each slot shows its
 * value cast to int and a description formatted from that attribute's config. The remaining
 * children are hidden, then reactivated one per configured student level for which the student has
 * a positive count. No rows are cloned, so itemParent must already hold enough children.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Data;
using SchoolMaster.Conf;
using UnityEngine.UI;
public class StudentDataPanel : FormControl
{
    public Transform itemParent;

    //刷新UI
    //StudentCalc1:压力配置 StudentCalc2:动力配置
    public void InitUI(StudentData nStudentData)
    {
        ConfManager confManager = ConfManager.Instance;
        Dictionary<int, StudentLevel> studentLevels = ConfManager.Instance.StudentLevels;

        Transform view = itemParent.GetChild(0);
        // The feel slot uses a fixed TipsDesc20 description rather than a calc object.
        view.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ViewDesc")) + ((int)nStudentData.Attr.Feel);
        view.Find("descT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc20"));

        Transform pressure = itemParent.GetChild(1);
        pressure.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PressureDesc")) + ((int)nStudentData.Attr.Press);
        StudentCalc1 calc1 = nStudentData.PressConf();
        // Abs is applied before dividing. Example: study_ratio -30 becomes 0.3.
        pressure.Find("descT").GetComponent<Text>().text = string.Format(calc1.desc, Mathf.Abs(calc1.study_ratio) / 100.0f, Mathf.Abs(calc1.qualt_ratio) / 100.0f);

        Transform power = itemParent.GetChild(2);
        power.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PowerDesc")) + ((int)nStudentData.Attr.Power);
        StudentCalc2 calc2 = nStudentData.PowerConf();
        power.Find("descT").GetComponent<Text>().text =string.Format(calc2.desc, Mathf.Abs(calc2.study_ratio) / 100.0f, Mathf.Abs(calc2.qualt_ratio) / 100.0f);

        Transform quality = itemParent.GetChild(3);
        quality.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("QualityDesc")) + ((int)nStudentData.Attr.Qualt);
        DepartCalc3 calc3 = nStudentData.QualtConf();
        quality.Find("descT").GetComponent<Text>().text = string.Format(calc3.desc, Mathf.Abs(calc3.work_weight) / 100.0f, Mathf.Abs(calc3.wage_ratio) / 100.0f); 

        Transform study = itemParent.GetChild(4);
        study.Find("nameT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("StudyDesc")) + ((int)nStudentData.Attr.Study);
        DepartCalc2 calc4 = nStudentData.StudyConf(2);
        study.Find("descT").GetComponent<Text>().text = string.Format(calc4.desc, Mathf.Abs(calc4.up_weight) / 100.0f);
        // Level rows start right after the five fixed slots.
        int index = 5;
        //隐藏其他物体
        for (int i = index; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        // Levels are listed in config order; a level missing from the student's Levels, or with
        // count 0, gets no row.
        foreach (KeyValuePair<int, StudentLevel> item in studentLevels)
        {
            if (nStudentData.Levels.ContainsKey(item.Key))
            {
                int count = nStudentData.Levels[item.Key];
                if (count > 0)
                {
                    // Each shown level takes the next child directly, so GetChild fails if there
                    // are too few children.
                    Transform obj =itemParent.GetChild(index);
                    obj.gameObject.SetActive(true);
                    obj.Find("nameT").GetComponent<Text>().text = item.Value.name + ": " + count + LanguageTool.Get(ConfManager.Instance.GetShowDesc("PeopleDesc"));
                    // DepartCalc1s is indexed by the college's level, then the student's Kind,
                    // then the level key.
                    DepartCalc1 calc5= confManager.DepartCalc1s[nStudentData.Colg.Attr.Level.Value][nStudentData.Kind][item.Key];

                    // The last two arguments, wage_dw and wage_up, are passed unscaled.
                    obj.Find("descT").GetComponent<Text>().text =string.Format( calc5.desc, Mathf.Abs(calc5.nfree_weight) / 100.0f, Mathf.Abs(calc5.up_weight) / 100.0f,calc5.wage_dw,calc5.wage_up);
                    index++;
                }

            }

        }
    }

}
