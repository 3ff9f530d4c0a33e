/*
 * Tracks a build countdown for one config id and reports each change of state to listeners. Build
 * fills days and cost from BuildItem1s, saves and raises the event. Each day change then lowers
 * days and saves, and the last one calls Complete, which can also be called earlier to finish at
 * once.
 */
using System.Collections;

using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Construction state of one facility or college, by its BuildItem id. A new one stands
    /// finished (Normal); Build starts the countdown and takes the cost, and reaching Normal is
    /// told through OnStateChange.
    /// </summary>
    public class StorageBuild : StorageData
    {
        private int ident;
        private int days;
        private BuildState state;

        public event NotifyEvent<BuildState> OnStateChange;

        /// <summary>
        /// 剩余建造天数
        /// </summary>
        public int Days { get { return days; } }

        public BuildState State { get { return state; } }

        public StorageBuild(SchoolData school, string key, int ident) : base(school, key)
        {
            this.ident = ident;
            days = 0;
            state = BuildState.Normal;
        }

        /// <summary>
        /// 开始建造
        /// </summary>
        public void Build()
        {
            // Nothing is checked here; calling it again restarts the countdown and charges the
            // cost again.
            BuildItem item = ConfManager.Instance.BuildItem1s[ident];
            days = item.build_days;
            state = BuildState.Build;
            root.Attr.Money.Change(-item.build_cost);
            Save(false);
            DoNotifyEvent(OnStateChange, state);
        }

        /// <summary>
        /// 立即完成建造
        /// </summary>
        public void Complete()
        {
            // Already finished: no save and no second notification.
            if (state == BuildState.Normal)
                return;
            days = 0;
            state = BuildState.Normal;
            Save(false);
            DoNotifyEvent(OnStateChange, state);
        }

        protected override void DayHandle()
        {
            // With days at 0 the countdown is idle. On the day it reaches 0, Complete saves and
            // notifies; on other days the record is only saved.
            if (days <= 0)
                return;
            days--;
            if (days == 0)
                Complete();
            else
                Save(false);
        }

        public override void Reset()
        {
            days = 0;
            state = BuildState.Normal;
        }

        protected override void Init(Hashtable table)
        {
            // Ident is not read back, so the constructor's value stays; the state comes back from
            // its stored int.
            int tmp = 0;
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "state", ref tmp);
            state = (BuildState)tmp;
        }

        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"ident", ident}, {"days", days}, {"state", (int)state}
            };
        }
    }
}
