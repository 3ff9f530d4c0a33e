/*
 * Shows the "PolicyMake" popup with two buttons. The first finishes the event immediately. The
 * second opens the admin panel with Finish as its callback, so that path ends the event only when
 * the panel reports back.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class PolicyMakeHandler : BasicHandler
    {
        public PolicyMakeHandler(StageManager stage) : base(stage)
        {
        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["PolicyMake"];
        }

        protected override bool OnHandle()
        {
            int syear = _main_info.Syear;

            base.OnHandle();
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(_form_info.content)
                        .AddButton(_form_info.first, Finish)
						.AddButton(_form_info.second, OnMakeClick)
						.FinishShow();

            return true;
        }

        void OnMakeClick()
        {
            UIManage.nInstace.ShowAdminPanel(true, Finish);
        }
    }
}
