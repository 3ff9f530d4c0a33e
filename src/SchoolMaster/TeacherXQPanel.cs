/*
 * Shows one college's teacher summary with a row for each configured teacher level, and runs two
 * ways of dismissing teachers. InitUI stores the college ID that every later handler reads, so it
 * must run first. For ordinary levels, FireClick opens a slider dialog. ShowTipPanel and
 * ChangeSlider share the level, its current headcount and the chosen count, which YesClick then
 * passes to FireStat. For levels flagged as NPC, the row opens a list of individual NPC teachers:
 * NPCFire checks the fee against school money and asks TipsPanel for confirmation, and YesNPCFire
 * fires that NPC and rebuilds both views.
 */
using UnityEngine;
using SchoolMaster.Conf;
using UnityEngine.UI;
namespace SchoolMaster
{
    public class TeacherXQPanel : FormControl
    {
        public Transform itemParent;
        public GameObject tipPanel;
        public GameObject npcPanel;

        /// <summary>
        /// Picks the share of the level's teachers to dismiss; ChangeSlider turns its value into a
        /// count.
        /// </summary>
        public Slider nSlider;
        /// <summary>
        /// College ID set by InitUI and read by every handler, so they all look up the same
        /// college.
        /// </summary>
        int dicSchoolID;
        /// <summary>
        /// maxNumber, jcNumber and sliderLevel hold the open dismissal dialog's state: the
        /// headcount at that level, the count chosen on the slider, and the level itself.
        /// </summary>
        int maxNumber;
        int jcNumber;
        int sliderLevel;
        public void InitUI(int nSchoolID)
        {
            dicSchoolID = nSchoolID;
            ConfManager nConf = ConfManager.Instance;
            var college = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
            // Summary line: total headcount and total wage, with the feel and study attributes
            // truncated to int.
            base.transform.Find("allText").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("TotalDesc")) + college.TeacherMgr.GetCount().ToString();
            transform.Find("wagesText").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("TotalWageDesc")) + DescribeTool.ValueAddUnit(college.TeacherMgr.GetWage());
            transform.Find("kfText").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("ViewDesc")) + ((int)college.TeacherMgr.Attr.Feel).ToString();
            transform.Find("czdText").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("GrowDesc")) + ((int)college.TeacherMgr.Attr.Study).ToString();

            var iter = nConf.TeacherLevels;
            int i = 0;
            // Rows are reused by position. The first child is cloned as a template when the config
            // has more levels than there are rows, so itemParent needs at least one child.
            foreach (var val in iter)
            {
                Transform nItem = null;
                if (i < itemParent.childCount)
                {
                    nItem = itemParent.GetChild(i);
                }
                else
                {
                    nItem = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                    nItem.SetParent(itemParent);
                    nItem.localScale = new Vector3(1, 1, 1);
                }
                nItem.gameObject.SetActive(true);
                nItem.Find("nameT").GetComponent<Text>().text = val.Value.name;
                // Headcount and wage here are per level, unlike the totals above.
                nItem.Find("numberT").GetComponent<Text>().text = college.TeacherMgr.GetCount(val.Value.level).ToString() + LanguageTool.Get(nConf.GetShowDesc("PeopleDesc"));
                nItem.Find("wagesT").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("WagesDesc")) + ":" + DescribeTool.ValueAddUnit(college.TeacherMgr.GetWage(val.Value.level));
                // The description fills TipsDesc19's placeholders with the level name and that
                // level's GetCount values for 1, 2 and 3.
                nItem.Find("descT").GetComponent<Text>().text = string.Format(LanguageTool.Get(nConf.GetShowDesc("TipsDesc19")), val.Value.name
                    , val.Value.GetCount(1), val.Value.GetCount(2), val.Value.GetCount(3));
                i++;
                // Levels with npc == 1 get a details button that opens the NPC list; every other
                // level gets a fire button. Both buttons carry the level as their data.
                if (val.Value.npc == 1)
                {
                    nItem.Find("jgBtn").GetComponent<itemBtn>().InitBtn(NpcXQClick, val.Value.level);
                    nItem.Find("jgBtn/Text").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("DetailsDesc"));
                }
                else
                {
                    nItem.Find("jgBtn").GetComponent<itemBtn>().InitBtn(FireClick, val.Value.level);
                    nItem.Find("jgBtn/Text").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("FireDesc"));
                }
            }
        }
        //点击解雇
        public void FireClick(itemBtn btn)
        {
            // The level comes from the button data set in InitUI.
            int nLevel = (int)btn.nData;
            ShowTipPanel(nLevel);
            // The confirm button is rebound on every open, so YesClick always acts on the level of
            // the row that was clicked.
            tipPanel.transform.Find("YesBtn").GetComponent<itemBtn>().InitBtn(YesClick, nLevel);
        }
        public void ShowTipPanel(int nLevel)
        {
            sliderLevel = nLevel;
            var college = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
            // The headcount is read fresh, so the slider's range matches the current number of
            // teachers.
            maxNumber = college.TeacherMgr.GetCount(sliderLevel);
            nSlider.value = 0;
            // The slider is reset to zero and the text is then refreshed explicitly, so the dialog
            // opens at 0/max with zero cost.
            ChangeSlider();
            tipPanel.SetActive(true);
        }
        public void YesClick(itemBtn nBtn)
        {
            int nLevel = (int)nBtn.nData;
            // A zero count, for example with the slider left at 0, shows an error notice instead
            // of calling FireStat.
            if (jcNumber > 0)
            {
                // On success the whole panel is rebuilt so counts and wages reflect the dismissal,
                // and the dialog closes. On failure the error code's message is shown and the
                // dialog stays open.
                ConfigType.ErrorCode nCode = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).TeacherMgr.FireStat(nLevel, jcNumber);
                if (nCode == ConfigType.ErrorCode.正确)
                {
                    InitUI(dicSchoolID);
                    PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc3")));
                    tipPanel.SetActive(false);
                }
                else
                {
                    ConfigType.ShowErorrCode(nCode);
                }
            }
            else
            {
                TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc")), LanguageTool.Get(ConfManager.Instance.GetShowDesc("Error1Desc")));
            }
        }


        /// <summary>
        /// 滚动条改变解雇信息
        /// </summary>
        public void ChangeSlider()
        {
            ConfManager nConf = ConfManager.Instance;
            // Rounds up, so any nonzero slider position selects at least one teacher. With
            // maxNumber 5 and value 0.3, 1.5 becomes 2; value 0 gives 0 and value 1 gives 5.
            jcNumber = (int)Mathf.Ceil(maxNumber * nSlider.value);
            tipPanel.transform.Find("Body").GetComponent<Text>().text = jcNumber.ToString() + "/" + maxNumber.ToString();
            TeacherLevel nTeacherLevel = nConf.TeacherLevels[sliderLevel];
            // Cost scales with wage, fire_cost and count: wage 100, fire_cost 3 and 2 teachers
            // give 600. The feel change is shown negated, so fire_feel 4 for 2 teachers displays
            // -8.
            int nCoin = nTeacherLevel.wage * nTeacherLevel.fire_cost * jcNumber;
            int nFeel = -nTeacherLevel.fire_feel * jcNumber;
            tipPanel.transform.Find("jyText").GetComponent<Text>().text = LanguageTool.Get(nConf.GetShowDesc("payforDesc")) + DescribeTool.ValueAddUnit(nCoin) + "  " + LanguageTool.Get(nConf.GetShowDesc("TeacherFeelDesc")) + nFeel.ToString();
        }

        public void CloseTipPanel()
        {
            tipPanel.SetActive(false);
        }
        public void NpcXQClick(itemBtn btn)
        {
            // btn is never read, so YesNPCFire can call this with null just to refresh the list.
            npcPanel.SetActive(true);
            var college = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
            var iter = college.TeacherMgr.Npcs.Datas;
            int i = 0;
            Transform nTrans = npcPanel.transform.Find("Scroll View/Viewport/Content");
            // Every row is hidden first so rows left over from a longer list disappear; the loop
            // then re-enables one row per NPC.
            for (int j = 0; j < nTrans.childCount; j++)
            {
                nTrans.GetChild(j).gameObject.SetActive(false);
            }
            foreach (var val in iter)
            {
                Transform nItem = null;
                if (i < nTrans.childCount)
                {
                    nItem = nTrans.GetChild(i);
                }
                else
                {
                    // As in InitUI, the first row serves as the template, so Content needs at
                    // least one child.
                    nItem = GameObject.Instantiate(nTrans.GetChild(0).gameObject).transform;
                    nItem.SetParent(nTrans);
                    nItem.localScale = new Vector3(1, 1, 1);
                }
                nItem.gameObject.SetActive(true);
                nItem.Find("nameT").GetComponent<Text>().text = val.Value.Name;
                nItem.Find("cionT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("WagesDesc")) + DescribeTool.ValueAddUnit(val.Value.Wage);
                nItem.Find("ageT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ageDesc")) + val.Value.Age.ToString();
                nItem.Find("abilityT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("AbilityDesc")) + val.Value.Point.ToString();
                // A skill of 0 or below means none; otherwise the value indexes TeacherSkill1s.
                if (val.Value.Skill > 0)
                {
                    nItem.Find("beGoodAtT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + ConfManager.Instance.TeacherSkill1s[val.Value.Skill].name;
                }
                else
                {
                    nItem.Find("beGoodAtT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("beGoodAtDesc")) + LanguageTool.Get(ConfManager.Instance.GetShowDesc("NothingDesc"));
                }
                // A null project shows TipsDesc4's text; otherwise the project's Ident indexes
                // ProjectItem1s to get its name.
                if (college.TeacherMgr.GetProj(val.Value) == null)
                {
                    nItem.Find("yxT").GetComponent<Text>().text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc4"));
                }
                else
                {
                    nItem.Find("yxT").GetComponent<Text>().text = ConfManager.Instance.ProjectItem1s[college.TeacherMgr.GetProj(val.Value).Ident].name;
                }
                // The NPC's dictionary key is the ID that NPCFire and YesNPCFire pass to GetData
                // and FireNpc.
                nItem.Find("Button").GetComponent<itemBtn>().InitBtn(NPCFire, val.Key);
                i++;
            }
        }


        public void CloseNPC()
        {
            npcPanel.SetActive(false);
        }
        public void NPCFire(itemBtn btn)
        {
            int nID = (int)btn.nData;
            Debug.Log("点击了npc解决!");
            ConfManager nConf = ConfManager.Instance;
            // School money is a long and is compared against the int fee.
            long nHave = StageManager.Instance.School.Attr.Money.Value;
            var college = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID);
            var data = college.TeacherMgr.Npcs.GetData(nID);
            TeacherLevel nTeacherLevel = nConf.TeacherLevels[data.Level];
            // Unlike the level dialog, this fee covers a single NPC: its own wage times the
            // level's fire_cost, so wage 200 and fire_cost 3 give 600.
            int nCoin = data.Wage * nTeacherLevel.fire_cost;//解决所需要的点数
            // Only a cost the school can cover reaches the confirm dialog. Otherwise a one-button
            // notice says the fee cannot be paid.
            if (nCoin <= nHave)
            {
                string nStr = string.Format(LanguageTool.Get(nConf.GetShowDesc("Error2Desc")), DescribeTool.ValueAddUnit(nCoin));
                // The NPC ID travels as button data so the confirm callback fires the same NPC.
                TipsPanel.nInstace.ShowTwoPanel(LanguageTool.Get(nConf.GetShowDesc("TipsDesc")), nStr, YesNPCFire, nID);
            }
            else
            {
                TipsPanel.nInstace.ShowOnePanel(LanguageTool.Get(nConf.GetShowDesc("TipsDesc")), string.Format(LanguageTool.Get(nConf.GetShowDesc("Error3Desc")), DescribeTool.ValueAddUnit(nCoin)));
            }
        }
        /// <summary>
        /// 解决npc
        /// </summary>
        /// <param name="btn"></param>
        public void YesNPCFire(itemBtn btn)
        {
            int nID = (int)btn.nData;
            // On success both the NPC list and the main panel are rebuilt; on failure only the
            // error code's message is shown.
            ConfigType.ErrorCode nCode = StageManager.Instance.School.CollegeMgr.GetData(dicSchoolID).TeacherMgr.FireNpc(nID);
            if (nCode == ConfigType.ErrorCode.正确)
            {
                PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("Result3Desc")));
                NpcXQClick(null);
                InitUI(dicSchoolID);
            }
            else
            {
                ConfigType.ShowErorrCode(nCode);
            }
        }
    }
}
