/*
 * Reports a canteen upgrade. Unlike the enter and leave events, the id indexes CanteenItems, not
 * CanteenShops. The resulting name goes into the form's content. The first button finishes the
 * event, and the second opens the canteen panel with Finish as its callback.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class CanteenUpgradeHandler : BasicHandler
    {
        public CanteenUpgradeHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CanteenUpgrade"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from the args' text. For "7", item 7 is then looked up in
            // CanteenItems, and a non-numeric value throws first.
            int id = int.Parse(_event_info.args["id"].ToString());
            CanteenItem item = conf.CanteenItems[id];

            base.OnHandle();
            // Content is the localized template with {0} set to the localized item name.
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
            // Finish is handed to the panel, so the event ends when the panel calls it back.
            UIManage.nInstace.ShowCanteenPanel(true, Finish);
        }
    }
}
