/*
 * Tracks one subject of a college through three states: Notopen, Opening once Open pays its cost,
 * and Opened when the daily countdown finishes. CanOpen checks the state and funds, Open takes the
 * countdown length and cost from config and charges the school, and DayHandle decrements the
 * countdown and fires the school's subject-open event. Ident, days and state are saved after each
 * change and restored through Init and Pack.
 */
using System.Collections;
using SchoolMaster.Conf;
using static ConfigType;
using SchoolMaster.Base;

namespace SchoolMaster.Data
{  
    public class SubjectData : StorageData
    {
        private int ident;

        /// <summary>
        /// Remaining days of the countdown; 0 before opening starts and after it ends.
        /// </summary>
        private int days;
        private SubjectState state;

        public int Ident
        {
            get { return this.ident; }
        }
        public int Days
        {
            get { return this.days; }
        }

        public SubjectState State
        {
            get { return this.state; }
        }

        public SubjectData(SchoolData school, string root, int ident)
            : base(school, root)
        {
            this.days = 0;
            this.ident = ident;
            this.state = SubjectState.Notopen;
        }

        public void Open()
        {
            // Open does no checks of its own: it charges the cost and restarts the countdown in
            // any state, so callers should run CanOpen first.
            SubjectItem item = ConfManager.Instance.SubjectItem1s[this.ident];
            this.days = item.days;
            this.state = SubjectState.Opening;

            this.root.Attr.Money.Change(-item.cost);
            Save(false);
        }

        public ErrorCode CanOpen()
        {
            if (this.state != SubjectState.Notopen)

                return ErrorCode.不能开设;

            SubjectItem item = ConfManager.Instance.SubjectItem1s[this.ident];
            // Check is given the same negative change that Open later applies.
            if (!this.root.Attr.Money.Check(-item.cost))

                return ErrorCode.货币不够;

            return ErrorCode.正确;
        }

        /// <summary>
        /// Counts down while days are positive. The open event fires once, on the day the counter
        /// reaches zero; a subject opening in zero days opens on the next day.
        /// </summary>
        protected override void DayHandle()
        {
            // Idle and finished subjects return early without saving.
            if (this.days <= 0 && this.state != SubjectState.Opening)

                return;

            if (this.days > 0)

                --this.days;
            if (this.days == 0 && this.state == SubjectState.Opening)
            {
                this.state = SubjectState.Opened;
                this.root.DoSubjectOpen(this.ident);
            }

            Save(false);
        }

        private void OnValueChange(int old, int now)
        {
            Save(false);
        }

        public override void Reset()
        {
            // Ident is kept, so the subject still points at the same config entry.
            this.days = 0;
            this.state = SubjectState.Notopen;
        }

        protected override void Init(Hashtable table)
        {
            int val = 0;
            DataParseTool.Parse(table, "ident", ref this.ident);
            DataParseTool.Parse(table, "days", ref this.days);
            // State is stored as its int value, matching Pack.
            DataParseTool.Parse(table, "state", ref val); this.state = (SubjectState)val;
        }

        protected override Hashtable Pack()
        {
            Hashtable table = new Hashtable();
            table["ident"] = this.ident;
            table["days"] = this.days;
            table["state"] = (int)this.state;

            return table;
        }
    }
}
