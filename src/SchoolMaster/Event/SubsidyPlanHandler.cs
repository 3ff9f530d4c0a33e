/*
 * Computes this period's subsidy and shows it. SfeelCalc supplies a StudentFeel config, which
 * GovernMgr.CalcSubsidy turns into an amount. The popup shows student feel, Cfeel.Intv, the school
 * year range and the subsidy line. A positive subsidy adds a second button that plays a reward ad,
 * and on reward MultiSubsidy(2) runs and the returned amount is prompted. OnAdsCallback finishes
 * the event on both ad outcomes, but OnMultiClick returns without finishing when no ad is
 * available.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class SubsidyPlanHandler : BasicHandler
    {
        public SubsidyPlanHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["SubsidyPlan"];
        }

        protected override bool OnHandle()
        {
            int syear = _main_info.Syear;
            // The same StudentFeel config supplies subsidy_desc, the template the computed amount
            // is formatted into.
            StudentFeel conf = _main_info.SfeelCalc();
            int subsidy = _main_info.GovernMgr.CalcSubsidy(conf);

            base.OnHandle();

            // The subsidy line is built once and used by both popup variants.
            string rescont = string.Format(LanguageTool.Get(conf.subsidy_desc), DescribeTool.ValueAddUnit(subsidy));
            // A subsidy of zero or less gets no ad button, leaving only the finishing button.
            if (subsidy > 0)
            {
                _popup_ctrl.StartShow()

                             .SetTitle(_form_info.title)
                             .SetContent(string.Format(LanguageTool.Get(_form_info.content),
                                                     _main_info.CollegeMgr.GetStudentFeel(),
                                                     _main_info.Attr.Cfeel.Intv,
                                                     syear,
                                                     syear + 1,
                                                     rescont))
                             .AddButton(_form_info.first, Finish)
                             .AddButton(_form_info.second, OnMultiClick)
                             .FinishShow();
            }
            else
            {
                _popup_ctrl.StartShow()
                                .SetTitle(_form_info.title)
                                .SetContent(string.Format(LanguageTool.Get(_form_info.content),
                                                        _main_info.CollegeMgr.GetStudentFeel(),
                                                         _main_info.Attr.Cfeel.Intv,
                                                        syear,
                                                        syear + 1,
                                                        rescont))
                                .AddButton(_form_info.first, Finish)
                                .FinishShow();
            }

            return true;
        }

        void OnMultiClick()
        {
            CallUmeng.Instance.AppendStat("clickAD2");
            // With no reward ad ready, the player gets AdsError1. The popup stays open, so the
            // first button can still finish the event.
            if (!AdsControl.Instance.CanReward())
            {
                _stage_mgr.OnSchoolPrompt(DescribeTool.GetShowDesc("AdsError1"));
                return;
            }
            AdsControl.Instance.ShowReward(OnAdsCallback);
        }

		void OnAdsCallback(string name, AdvertType type)
        {
            if (type == AdvertType.Reward)
            {
                CallUmeng.Instance.AppendStat("showAD2");
                // The amount returned by MultiSubsidy is what the prompt reports.
                int subsidy = _main_info.GovernMgr.MultiSubsidy(2);
                _stage_mgr.OnSchoolPrompt(string.Format(DescribeTool.GetShowDesc("SubsidyMultiDesc"), DescribeTool.ValueAddUnit(subsidy)));
            }
            else
            {
                CallUmeng.Instance.AppendStat("closeAD2");
                _stage_mgr.OnSchoolPrompt(DescribeTool.GetShowDesc("AdsError2"));
            }
            // Finish runs after either outcome, so the event ends whether or not the ad paid out.
            Finish();
        }
	}
}
