/*
 * Main HUD view. OnInit caches description keys from ConfManager and labels the four buttons.
 * ShowData fills name, money, level, head counts and date from a SchoolData through per-field
 * Refresh methods that other code can also call alone. LevelBtnClick lists the next school level's
 * conditions, marking unmet ones in red. When its panel callback runs and the college manager has
 * no data yet, it starts tutorial "1".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;
using SchoolMaster.Conf;
using SchoolMaster.Base;
using SchoolMaster.Data;

public class LayoutControl : ViewControl
{
    #region  对象

    public Text NameText;
    public Text MoneyText;
    public Text LevelText;

    public Text TeacherText;
    public Text StudentText;
    public Text TimeText;

    public Button CollegeBtn;
    public Button TeacherBtn;
    public Button StudentBtn;
    public Button SystemBtn;

    #endregion

    #region 提示

    /// <summary>
    /// These hold config keys, not text; each use translates them through LanguageTool.Get.
    /// </summary>
    private string _time_desc;
    private string _lock_desc;

    private string _school_desc;
    private string _teacher_desc;
    private string _student_desc;
    #endregion

    #region 基础方法

    protected override void OnInit()
    {
        var conf = ConfManager.Instance;
        _time_desc = conf.GetShowDesc("TimeDesc");
        _lock_desc = conf.GetShowDesc("TimeLock");

        _school_desc = conf.GetShowDesc("SchoolDesc");
        _teacher_desc = conf.GetShowDesc("TeacherDesc");
        _student_desc = conf.GetShowDesc("StudentDesc");
        ShowDesc();
    }

    /// <summary>
    /// Passes refresh as true, so the date gets the lock suffix. Nothing is shown while
    /// StageManager.Instance is null.
    /// </summary>
    protected override void OnRefresh()
    {
        ShowDesc();
        if (null != StageManager.Instance)
        {
            ShowData(StageManager.Instance.School, true);
        }
    }

    #endregion

    #region 界面交互

    public void OnCollegeClick()
    {
    }
    public void OnTeacherClick()
    {
    }

    public void OnStudentClick()
    {

    }
    
    public void OnSystemClick()
    {

    }
    
    public void GameListClick()
    {
        UIManage.nInstace.ShowGameListPanel(true);
    }

    #endregion

    #region 学校相关

    public void InitData(SchoolData school)
    {
        // Initial display passes false, so no lock suffix is added.
        ShowData(school, false);
    }

    public void RefreshName(string name)
    {
        NameText.text = name + LanguageTool.Get(_school_desc);
    }

    public void RefreshMoney(long money)
    {
        MoneyText.text = DescribeTool.ValueAddUnit(money);
    }

    public void RefreshLevel(int level)
    {
        // level is used as a key into SchoolLevels.
        LevelText.text = ConfManager.Instance.SchoolLevels[level].name;
    }
    #endregion

    #region 人气相关


    #endregion

    #region 时间相关

    public void RefreshTeacher(int count)
    {
        TeacherText.text = LanguageTool.Get(_teacher_desc) + ":" +  count;
    }

    public void RefreshStudent(int count)
    {
        StudentText.text = LanguageTool.Get( _student_desc) + ":" +  count;
    }

    /// <summary>
    /// _time_desc is used as a format string with year, month and day as arguments {0}, {1} and
    /// {2}. A true flag appends the lock text after a space.
    /// </summary>
    public void RefreshTime(ITimeManager mgr, bool flag)
    {
        TimeText.text = string.Format(LanguageTool.Get( _time_desc), mgr.CurrentYear,
                                        mgr.CurrentMonth, mgr.CurrentDay);
        if (flag)
        {
            TimeText.text += " " + LanguageTool.Get(_lock_desc);
        }
    }
    #endregion

    #region 内部方法

    /// <summary>
    /// The refresh flag only decides the lock suffix on the date.
    /// </summary>
    void ShowData(SchoolData school, bool refresh = false)
    {
        // 学校名字
        RefreshName(school.Attr.Name.Value);
        // 学校金钱
        RefreshMoney(school.Attr.Money.Value);
        // 学校等级
        RefreshLevel(school.Attr.Level.Value);
        // 学生人数变化
        RefreshStudent(school.CollegeMgr.GetStuCount());
        // 老师人数变化
        RefreshTeacher(school.CollegeMgr.GetTchCount());
        // 时间
        RefreshTime(school.TimeMgr, refresh);
    }

    void ShowDesc()
    {
        var conf = ConfManager.Instance;
        CollegeBtn.transform.Find("Text").GetComponent<Text>().text = LanguageTool.Get(conf.GetShowDesc("CollegeDesc"));
        TeacherBtn.transform.Find("Text").GetComponent<Text>().text = LanguageTool.Get(conf.GetShowDesc("TeacherDesc"));
        StudentBtn.transform.Find("Text").GetComponent<Text>().text = LanguageTool.Get(conf.GetShowDesc("StudentDesc"));
        SystemBtn.transform.Find("Text").GetComponent<Text>().text = LanguageTool.Get(conf.GetShowDesc("SystemDesc"));
    }

    #endregion
    /// <summary>
    /// Builds the next-level panel. Example: at level 2, the conditions for level 3 appear as
    /// "1:desc", "2:desc", and any condition whose CondValue is below lmt_value is wrapped in a red
    /// color tag. With no entry for the next level, the body becomes the max-level text.
    /// </summary>
    public void LevelBtnClick()
    {
        string titleStr = LanguageTool.Get(ConfManager.Instance.GetShowDesc("GradeDesc"));
        string bodyStr = LanguageTool.Get( ConfManager.Instance.GetShowDesc("GradeBodyDesc1"));

        SchoolData tempStageData = StageManager.Instance.School;

        // 获取下一等级
        int nextLevel = tempStageData.Attr.Level.Value + 1;
        if (ConfManager.Instance.SchoolConds.ContainsKey(nextLevel))
        {
            Dictionary<int, SchoolCond> tempSchoolCond = ConfManager.Instance.SchoolConds[nextLevel];
            bodyStr = "<color=#E09749>" + bodyStr + ConfManager.Instance.SchoolLevels[nextLevel].name + "</color>";
            bodyStr += "\n";
            int nIndex = 1;
            foreach (var item in tempSchoolCond)
            {
                string nTemp = nIndex.ToString() + ":" + item.Value.desc + "\n";
                if (tempStageData.CondValue(item.Value) < item.Value.lmt_value)
                {
                    nTemp = "<color=#F12D2D>" + nTemp + "</color>";
                }
                bodyStr += nTemp;
                nIndex++;
            }
        }
        else
        {
            
            bodyStr = LanguageTool.Get(ConfManager.Instance.GetShowDesc("maxLevelDesc"));
        }

        TipsPanel.nInstace.ShowOnePanel(titleStr, bodyStr,(itemBtn btn)=> {
            // Tutorial "1" starts only while the college manager holds no data; the typing
            // animation plays first.
            if (StageManager.Instance.School.CollegeMgr.Datas.Count < 1)
            {
                //开始引导
                PanelAnima.nInstace.TypingAnima(LanguageTool.Get( ConfManager.Instance.GetShowDesc("IntroductionDesc1")), () => {
                    // The tutorial starts a second later, waited on the frame loop.
                    Invoke("StartGuide", 1f);
                });
            }
        }, null);
    }
    /// <summary>
    /// Called by name through Invoke, so renaming it breaks that lookup.
    /// </summary>
    void StartGuide()
    {
        GuideControl.Instance.StartGuide("1", null);
    }
    public void HelpBtn()
    {
        UIManage.nInstace.ShowHelpPanel(true);
    }
}
