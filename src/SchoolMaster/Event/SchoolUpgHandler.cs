/*
 * Announces the school level current at handling time. It looks up SchoolLevels with
 * Attr.Level.Value and formats that level's organ and name into the form content, in a one-button
 * popup that finishes the event. A level missing from SchoolLevels throws before the popup is
 * built.
 */
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Event
{
    public class SchoolUpgHandler : BasicHandler
    {
        public SchoolUpgHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["SchoolUpg"];
        }

        protected override bool OnHandle()
        {
            SchoolLevel lv_conf = ConfManager.Instance.SchoolLevels[_main_info.Attr.Level.Value];

            base.OnHandle();
            _popup_ctrl.StartShow().SetTitle(_form_info.title)
                                    .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(lv_conf.organ), LanguageTool.Get(lv_conf.name)))
                                    .AddButton(_form_info.first, Finish)
                                    .FinishShow();
            return true;
        }
    }
}
