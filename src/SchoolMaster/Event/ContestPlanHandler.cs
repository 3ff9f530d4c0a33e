/*
 * Shows the "ContestPlan" popup with one button that opens the competition panel. Finish is passed
 * as the panel callback, so the event ends only when the panel reports back, not when the button
 * is pressed.
 */
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ContestPlanHandler : BasicHandler
    {
        public ContestPlanHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["ContestPlan"];
        }

        protected override bool OnHandle()
        {
            int year = _main_info.Syear;

            base.OnHandle();
            _popup_ctrl.StartShow().SetTitle(_form_info.title)
                                    .SetContent(_form_info.content)
                                    .AddButton(_form_info.first, OnMakeClick)
									.FinishShow();

            return true;
        }

        void OnMakeClick()
        {
            // The competition panel decides when the event finishes by invoking Finish.
            UIManage.nInstace.ShowCompetitionPanel(true, Finish);
        }
	}
}
