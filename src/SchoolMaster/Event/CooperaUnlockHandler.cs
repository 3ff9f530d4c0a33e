/*
 * Announces that a cooperation partner has been unlocked. It resolves the event id to a
 * cooperation item and then to its kind, and the kind's unlock text, filled with the item name,
 * becomes the popup body. The first button finishes, and the second opens the admin panel, which
 * finishes through its callback.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class CooperaUnlockHandler : BasicHandler
    {
        public CooperaUnlockHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CooperaUnlock"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The parsed id keys CooperaItem1s, and the item's kind keys CooperaKinds. A missing
            // entry in either throws before the popup appears.
            int id = int.Parse(_event_info.args["id"].ToString());
            CooperaItem item = conf.CooperaItem1s[id];
            CooperaKind kind = conf.CooperaKinds[item.kind];
            base.OnHandle();
            // The body comes from kind.unlock_desc, not the form content. For example, "{0} now
            // available" gives "<item name> now available".
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(kind.unlock_desc), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, Finish)
                        .AddButton(_form_info.second, OnWatchClick)
                        .FinishShow();
            return true;
        }

        private void OnWatchClick()
        {
            // The admin panel receives Finish as its callback, so the event ends only when the
            // panel calls it.
            UIManage.nInstace.ShowAdminPanel(true, Finish);
        }
    }
}
