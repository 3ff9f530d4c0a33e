/*
 * Announces a service building upgrade with the same flow as the build event, but with the
 * "ServiceUpgrade" form text. The parsed id chooses the service item named in the message. The
 * watch button opens the service panel, and the event finishes when that panel calls back.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class ServiceUpgradeHandler : BasicHandler
    {
        public ServiceUpgradeHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["ServiceUpgrade"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is converted with ToString and parsed. For "1", service item 1 is read, and a
            // non-numeric value throws.
            int id = int.Parse(_event_info.args["id"].ToString());

            ServiceItem item = conf.ServiceItems[id];

            base.OnHandle();
            // The localized content gets the localized service name in {0}. The first button ends
            // the event immediately.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, Finish)
                        .AddButton(_form_info.second, OnWatchClick)
                        .FinishShow();
            return true;
        }
        private void OnWatchClick()
        {
            // Finish is handed to the service panel as its callback, so closing it completes the
            // event.
            UIManage.nInstace.ShowServicePanel(true, Finish);
        }
    }
}
