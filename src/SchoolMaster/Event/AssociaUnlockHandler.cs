/*
 * Offers the player the unlock of one association. OnHandle shows three buttons. Agree records the
 * association and finishes, decline finishes at once, and watch opens the corporation panel.
 * OnHandle and OnAgreeClick each parse the same "id" argument, so it must still be present when
 * the button is pressed.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class AssociaUnlockHandler : BasicHandler
    {
        public AssociaUnlockHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["AssociaUnlock"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from the args' text form. A value such as "12" gives 12, and a
            // non-numeric one throws before the popup opens.
            int id = int.Parse(_event_info.args["id"].ToString());

            AssociaItem item = conf.AssociaItems[id];

            base.OnHandle();
            // Buttons map in order: first agrees, second finishes without appending, third opens
            // the panel.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, OnAgreeClick)
                        .AddButton(_form_info.second, Finish)
                        .AddButton(_form_info.third, OnWatchClick)
                        .FinishShow();
            return true;
        }

        private void OnAgreeClick()
        {
            // The id is re-read from the event args rather than captured from OnHandle, so both
            // parse the same stored value.
            int id = int.Parse(_event_info.args["id"].ToString());
            // Appending before Finish makes the new association part of the main info by the time
            // the event closes.
            _main_info.AssociaMgr.Append(id);
            Finish();
        }
        private void OnWatchClick()
        {
            // Unlike the agree and decline buttons, this passes no completion callback and does
            // not call Finish itself.
            UIManage.nInstace.ShowCorporationPanel(true);
        }
    }
}
