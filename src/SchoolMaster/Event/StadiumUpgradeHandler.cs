/*
 * Announces a stadium upgrade. It shares the build event's steps with the "StadiumUpgrade" form
 * text: parse the id, fetch the stadium, and show a two-button popup. One button finishes the
 * event, and the other opens the sport venue panel, which ends it through its callback.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class StadiumUpgradeHandler : BasicHandler
    {
        public StadiumUpgradeHandler(StageManager stage) : base(stage)
        {

        }
        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["StadiumUpgrade"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from the arg's text form. A missing or non-numeric value throws
            // before the popup.
            int id = int.Parse(_event_info.args["id"].ToString());

            StadiumItem item = conf.StadiumItems[id];

            // Config lookups run before base.OnHandle, so an unknown id stops handling before the
            // base step.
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
            // Finish is passed along as the panel callback, so closing the sport venue panel
            // completes this event.
            UIManage.nInstace.ShowSportVenuePanel(true, Finish);
        }
    }
}
