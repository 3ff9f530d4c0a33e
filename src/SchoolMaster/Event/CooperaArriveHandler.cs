/*
 * Reports that a cooperation partner has arrived. The event id picks a CooperaItem1s entry, and
 * its kind picks a CooperaKinds entry that supplies the message template. The form info still
 * supplies the title and buttons. One button finishes at once, and the other opens the admin panel
 * with Finish as its callback.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class CooperaArriveHandler : BasicHandler
    {
        public CooperaArriveHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CooperaArrive"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from the args' text, and item.kind then serves as a second key, so
            // both config tables must hold the entries.
            int id = int.Parse(_event_info.args["id"].ToString());
            CooperaItem item = conf.CooperaItem1s[id];
            CooperaKind kind = conf.CooperaKinds[item.kind];

            base.OnHandle();
            // The content comes from the kind's arrive_desc instead of the form's content, so each
            // kind can word the arrival differently. {0} is the localized item name.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(kind.arrive_desc), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, Finish)
                        .AddButton(_form_info.second, OnWatchClick)
                        .FinishShow();
            return true;
        }
        private void OnWatchClick()
        {
            // Finish is given to the admin panel as its callback, so the event closes when the
            // panel calls back.
            UIManage.nInstace.ShowAdminPanel(true, Finish);
        }
    }
}
