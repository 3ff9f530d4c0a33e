/*
 * Shows the "ActivityPlan" popup with a single button that opens the activity panel. Finish is
 * handed to the panel as its callback rather than bound to the button, so the event stays open
 * until the panel reports back.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ActivityPlanHandler : BasicHandler
    {
        public ActivityPlanHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["ActivityPlan"];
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
            // The panel, not this handler, decides when the event finishes by invoking Finish.
            UIManage.nInstace.ShowActivityPanel(true, Finish);
        }
	}
}
