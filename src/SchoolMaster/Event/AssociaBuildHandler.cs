/*
 * Shows a popup when an association building event fires. OnInit picks the form text, and OnHandle
 * turns the event's id into a configured item and fills the popup. Both buttons end the event
 * through Finish: one right away, the other once the corporation panel hands back control.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class AssociaBuildHandler : BasicHandler
    {
        public AssociaBuildHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["AssociaBuild"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is stored as an object in the event args, so it is turned into text and
            // parsed. A non-numeric value throws here, before any popup is built.
            int id = int.Parse(_event_info.args["id"].ToString());

            AssociaItem item = conf.AssociaItems[id];

            base.OnHandle();
            // The content template's {0} takes the localized item name. For example, a template
            // "{0} is built" with name "Chess Club" gives "Chess Club is built".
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
            // Finish is passed as the panel's callback, so the event only completes after the
            // panel has used it.
            UIManage.nInstace.ShowCorporationPanel(true, Finish);
        }
    }
}
