/*
 * Lists every research project that is running or paused, across all college-type buildings the
 * school owns, as one row each under jxParent, then shows how many there are. InitUI first hides
 * every existing row. It then walks the configured college build items, skips any the school has
 * no college data for, and fills rows in order. Rows are reused by position, and more are cloned
 * from the first child when needed. jxParent must therefore have at least one child to act as a
 * template.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine.UI;
using DG.Tweening;
using static ConfigType;

public class AllResearchXQPanel : FormControl
{
    public Transform jxParent;

    //初始化
    public void InitUI()
    {
        //专业科目数
        int  index = 0;
        // The keys of this config table are build ids, which are checked against the school's
        // CollegeMgr.Datas below.
        Dictionary<int, BuildItem> buildItems = ConfManager.Instance.BuildItem2s[(int)BuildType.College];

        // All rows are hidden first, so rows left over from an earlier, longer list stay hidden
        // once fewer projects qualify.
        for(int i = 0; i < jxParent.childCount; i++)
            jxParent.GetChild(i).gameObject.SetActive(false);


        foreach (KeyValuePair<int, BuildItem> pair in buildItems)
        {
            // Configured colleges that the school does not have are skipped entirely.
            if (StageManager.Instance.School.CollegeMgr.Datas.ContainsKey(pair.Key))
            {
                BuildItem bit = pair.Value;
                ProjectMgr pMgr = StageManager.Instance.School.CollegeMgr.GetData(bit.id).ProjectMgr;
                foreach (KeyValuePair<int, ProjectData> projectPair in pMgr.Datas)
                {
                    // Projects in any other state are skipped and do not advance index, so the rows
                    // stay packed with no gaps.
                    if (projectPair.Value.State == ProjectState.Going || projectPair.Value.State == ProjectState.Pause)
                    {
                        Transform tran = null;
                        if (index < jxParent.childCount)
                        {
                            tran = jxParent.GetChild(index);
                        }
                        else
                        {
                            // New rows are copies of the first child. After SetActive(true) below
                            // they show whatever that template held until every field is
                            // overwritten.
                            tran = GameObject.Instantiate(jxParent.GetChild(0).gameObject).transform;
                            tran.SetParent(jxParent);
                            // SetParent keeps world scale by default, so local scale is reset to 1
                            // to match the rows already present.
                            tran.localScale = new Vector3(1, 1, 1);
                        }
                        tran.gameObject.SetActive(true);

                        ProjectItem projitem = ConfManager.Instance.ProjectItem1s[projectPair.Value.Ident];
                        Debug.Log(projitem.name);

                        tran.Find("nameT").GetComponent<Text>().text = projitem.name;
                        // The project's Master id is looked up in this college's teacher list. If
                        // nothing is found, the label shows the person prefix followed by the
                        // "NullDesc" text.
                        if (pMgr.Colg.TeacherMgr.Npcs.GetData(projectPair.Value.Master) == null)
                        {
                            tran.Find("responsiT").GetComponent<Text>().text =
                                LanguageTool.Get(ConfManager.Instance.GetShowDesc("Person1Desc")) +
                                LanguageTool.Get(ConfManager.Instance.GetShowDesc("NullDesc"));
                        }
                        else
                        {
                            tran.Find("responsiT").GetComponent<Text>().text =
                                LanguageTool.Get(ConfManager.Instance.GetShowDesc("Person1Desc")) +
                                pMgr.Colg.TeacherMgr.Npcs.GetData(projectPair.Value.Master).Name;
                        }

                        // The college name comes from the project config's own college id, not
                        // from the building being iterated.
                        tran.Find("collegeT").GetComponent<Text>().text = ConfManager.Instance.BuildItem1s[projitem.college].name;

                        string level = ConfManager.Instance.ProjectLevels[projitem.level].name;

                        tran.Find("difficultyT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("DifficultyDesc")) + level;
                        // Progress is cast to int, which truncates: 45.8 shows as "45%".
                        tran.Find("jdT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("progressDesc1")) + ((int)projectPair.Value.Progress).ToString() + "%";
                        if (projectPair.Value.State == ProjectState.Going)
                        {
                            tran.Find("typeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TypeDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("ConductDesc"));
                        }
                        else if(projectPair.Value.State == ProjectState.Pause)
                        {
                            tran.Find("typeT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TypeDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("SuspensionDesc"));
                        }
                        // index counts rows used so far and is also the next free row index.
                        index++;
                    }
                }
            }
        }

        //研究科目数
        transform.Find("jxText").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ConductDesc")) + ":" + index.ToString();
    }
}
