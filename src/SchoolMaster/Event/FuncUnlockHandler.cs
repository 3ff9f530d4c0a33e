/*
 * Shows the unlock description of the function named by the event's "key" arg, looked up in
 * FuncDescs, in a one-button popup that finishes the event. A key absent from FuncDescs throws
 * before the popup is built.
 */
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class FuncUnlockHandler : BasicHandler
    {
        public FuncUnlockHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["FuncUnlock"];
        }

        protected override bool OnHandle()
        {
            ConfManager confMgr = ConfManager.Instance;
            // The key is read as a string, unlike the numeric ids other handlers parse.
            string key = _event_info.args["key"].ToString();
            FuncDesc conf = confMgr.FuncDescs[key];

            base.OnHandle();
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(conf.unlock_desc)
                        .AddButton(_form_info.first, Finish)
                        .FinishShow();

            return true;
        }

    }
}
