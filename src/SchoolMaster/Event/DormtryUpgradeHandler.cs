/*
 * Announces a dormitory upgrade using the same lookup and popup layout as the expansion event, but
 * with the "DormtryUpgrade" form text. The id chooses the dormitory whose name fills the message.
 * Both buttons eventually call Finish.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class DormtryUpgradeHandler : BasicHandler
    {
        public DormtryUpgradeHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["DormtryUpgrade"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from the args' string form. For "3", dormitory 3 is then read from
            // DormtryItems.
            int id = int.Parse(_event_info.args["id"].ToString());

            DormtryItem item = conf.DormtryItems[id];

            // Both lookups run before base.OnHandle, so a bad id stops handling before the popup
            // starts.
            base.OnHandle();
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
            // The dormitory panel gets Finish as its callback and ends the event when it calls
            // back.
            UIManage.nInstace.ShowDormitoryPanel(true, Finish);
        }
    }
}
