/*
 * Fills the school statistics panel from StageManager.Instance.School each time InitUI is called.
 * It shows money figures, output counts, the school attributes with their effect descriptions, the
 * score, student satisfaction and the refund total. Each effect line takes a calc object's desc as
 * a format string and fills it with ratios stored in hundredths, divided by 100 and made
 * non-negative with Mathf.Abs.
 */
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster.Data;
using SchoolMaster.Conf;
public class StatisticsPanel : MonoBehaviour
{
    public Text mMaintainT;
    public Text wagesT;
    public Text profitT;
    public Text graduationT;
    public Text researchT;
    public Text articleT;
    public Text competitionT;
    public Text reputationT;//声望
    public Text reputationDesc;
    public Text prestigeT;//威望
    public Text prestigeDesc;
    public Text homeViewT;//国内情感
    public Text homeViewDesc;
    public Text abroadT;//国外情感
    public Text scoreT;
    public ScorePanel nScorePanel;
    public Text sViews;//学生满意度
    public Text viewDesc;

    public Text loanT;

    //刷新UI
    public void InitUI()
    {
        SchoolData school = StageManager.Instance.School;
        int tchWage = school.CollegeMgr.GetTchWage();
        int refund = school.GovernMgr.GetRefund();
        // Maintenance is total expenditure minus teacher wages minus refund. Example: expend 1000,
        // wages 600, refund 100 gives 300.
        mMaintainT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("mMaintainDesc"))+ DescribeTool.ValueAddUnit(school.GetExpend()- tchWage- refund);

        wagesT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("WagesDesc")) + ":" + DescribeTool.ValueAddUnit(tchWage);

        profitT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ProfitDesc")) + DescribeTool.ValueAddUnit(school.GetIncome());

        graduationT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("graduationDesc4")) + DescribeTool.ValueAddUnit(school.CollegeMgr.GetStuDcount());

        researchT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PatentDesc")) + ":" + school.CollegeMgr.TotalPatent().ToString();

        articleT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ArticleDesc")) + ":" + school.CollegeMgr.TotalArticle() .ToString();
        competitionT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PrizeDesc")) + ":" + school.CollegeMgr.TotalAwards().ToString();

        reputationT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("ReputationDesc")) + school.Attr.Repute.Intv;
        SchoolCalc2 calc2 = school.ReputeCalc();
        // sign_ratio is in hundredths. Example: -250 prints 2.5. Abs drops the sign, so the
        // direction has to come from the desc text.
        reputationDesc.text = string.Format(calc2.desc, Mathf.Abs(calc2.sign_ratio / 100.0f));

        prestigeT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("PrestigeDesc")) + school.Attr.Impact.Intv;
        SchoolCalc1 calc1= school.ImpactCalc();
        prestigeDesc.text = string.Format(calc1.desc, Mathf.Abs(calc1.sign_ratio / 100.0f));

        homeViewT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("homeViewDesc")) + school.Attr.Cfeel.Intv;
        SchoolCalc3 calc3 = school.CfeelCalc();
        // This desc takes two arguments: the subsidy ratio and the apply ratio, both in
        // hundredths.
        homeViewDesc.text = string.Format(calc3.desc, Mathf.Abs(calc3.subsidy_ratio / 100.0f), Mathf.Abs(calc3.apply_ratio / 100.0f));

        abroadT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("abroadViewDesc")) + school.Attr.Wfeel.Intv;

        scoreT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("scoreDesc")) + school.Score;

        sViews.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("SViewDesc"))+ school.CollegeMgr.GetStudentFeel();

        StudentFeel studentFeel= school.SfeelCalc();
        // The second argument is an amount rather than a ratio, so it is formatted with a unit
        // instead of being divided.
        viewDesc.text = string.Format(studentFeel.desc, Mathf.Abs(studentFeel.sign_ratio / 100.0f), DescribeTool.ValueAddUnit(studentFeel.subsidy));

        // The same refund value that was subtracted from maintenance is shown here on its own.
        loanT.text = LanguageTool.Get(ConfManager.Instance.GetShowDesc("LoanDesc5")) + DescribeTool.ValueAddUnit( refund);



    }

    //学校综合评分打开
    public void ShowScorePanel()
    {
        // The score panel is activated before InitUI(0) fills it.
        nScorePanel.gameObject.SetActive(true);
        nScorePanel.InitUI(0);
    }
}
