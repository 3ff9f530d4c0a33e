/*
 * Pops up a notice that a canteen shop has left. It uses the same id-to-shop lookup as the enter
 * event, but with the "CanteenLeave" form text. Either button closes the event, one directly and
 * one after the canteen panel calls back.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class CanteenLeaveHandler : BasicHandler
    {
        public CanteenLeaveHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CanteenLeave"];
        }
        protected override bool OnHandle()
        {
            // The stored id is an object, so it is stringified and parsed. A missing or
            // non-numeric value throws before the popup is built.
            int id = int.Parse(_event_info.args["id"].ToString());

            CanteenShop canteen = ConfManager.Instance.CanteenShops[id];


            base.OnHandle();
            // The single {0} placeholder receives the localized shop name, while title and buttons
            // come from the form info.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(canteen.name)))
                        .AddButton(_form_info.first, Finish)
                        .AddButton(_form_info.second, OnWatchClick)
                        .FinishShow();
            return true;
        }
        private void OnWatchClick()
        {
            // The canteen panel gets Finish as its callback, and completing the event waits on
            // that call.
            UIManage.nInstace.ShowCanteenPanel(true, Finish);
        }
    }
}
