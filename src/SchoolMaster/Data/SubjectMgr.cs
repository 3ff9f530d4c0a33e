/*
 * Holds the subjects of one college, keyed by subject id, and adds new ones over time.
 * SubjectItem2s lists candidates per college ident; a candidate becomes available once the current
 * time reaches its time and the college level reaches its limit. Create adds those already
 * available at start, Load rebuilds only those with a stored key, and DayHandle adds newly
 * available ones, saves keys and shows a prompt. Only subjects in the Opened state count toward
 * Score and GetEffect.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class SubjectMgr : StorageMgrEx<SubjectData>
    {
        private CollegeData colg;

        public int Score
        {
            get
            {
                // Sums the config scores of opened subjects; Notopen and Opening subjects give
                // nothing.
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (KeyValuePair<int, SubjectData> item in this.datas)
                {
                    if (item.Value.State == SubjectState.Opened)

                        score += conf.SubjectItem1s[item.Value.Ident].score;
                }

                return score;
            }
        }

        public CollegeData Colg
        {
            get { return this.colg; }
        }

        public SubjectMgr(SchoolData school, string root, CollegeData colg)
            : base(school, root)
        {
            this.colg = colg;
        }

        public float GetEffect(EffectType type)
        {
            float ret = 0;
            SubjectItem item;

            ConfManager conf = ConfManager.Instance;
            foreach (KeyValuePair<int, SubjectData> item2 in this.datas)
            {
                if (item2.Value.State != SubjectState.Opened)

                    continue;

                item = conf.SubjectItem1s[item2.Value.Ident];
                // The effect type is passed to the config item as its int value.
                ret += item.GetEffect((int)type);
            }

            return ret;
        }

        protected override void DayHandle()
        {
            int ident = this.colg.Attr.Ident;
            int level = this.colg.Attr.Level.Value;
            ConfManager conf = ConfManager.Instance;

            // A college with no subject config has nothing to add.
            if (!conf.SubjectItem2s.ContainsKey(ident))

                return;

            SubjectData item;
            bool flag = false;

            int curTime = this.root.TimeMgr.CurrentTime;
            foreach (KeyValuePair<int, SubjectItem> item2 in conf.SubjectItem2s[ident])
            {
                // Ids already present are never recreated, so each subject is added once.
                if (this.datas.ContainsKey(item2.Value.id))

                    continue;

                // Both the time and the college level must be reached.
                if (item2.Value.time > curTime || item2.Value.limit > level)

                    continue;

                // The key is this.key followed by the id, the same pattern Load probes for.
                item = new SubjectData(this.root, this.key + item2.Value.id.ToString(), item2.Value.id);
                this.datas[item2.Value.id] = item;
                item.Init();

                flag = true;
            }

            if (flag)
            {
                // Keys are saved only when something was added, and a single prompt naming the
                // college covers the whole batch.
                this.root.StorageMgr.SaveKeys();
                string desc = string.Format(DescribeTool.GetShowDesc("SubjectAppearDesc"), LanguageTool.Get(conf.CollegeItems[this.colg.Attr.Ident].name));
                this.root.DoSchoolPrompt(desc);
            }
        }

        protected override void Load()
        {
            int ident = this.colg.Attr.Ident;
            ConfManager conf = ConfManager.Instance;

            if (!conf.SubjectItem2s.ContainsKey(ident))

                return;

            string key;
            SubjectData item;
            foreach (KeyValuePair<int, SubjectItem> item2 in conf.SubjectItem2s[ident])
            {
                key = this.key + item2.Value.id.ToString();
                // Subjects with no stored key are skipped; they stay absent until DayHandle adds
                // them.
                if (!this.root.StorageMgr.Contain(key))

                    continue;

                item = new SubjectData(this.root, key, item2.Value.id);
                this.datas[item2.Value.id] = item;
                item.Init();
            }
        }

        // 检测为开局时已经可以显示的专业
        protected override void Create()
        {
            int ident = this.colg.Attr.Ident;
            int level = this.colg.Attr.Level.Value;
            ConfManager conf = ConfManager.Instance;

            if (!conf.SubjectItem2s.ContainsKey(ident))

                return;

            SubjectData item;
            int curTime = this.root.TimeMgr.CurrentTime;
            foreach (KeyValuePair<int, SubjectItem> item2 in conf.SubjectItem2s[ident])
            {
                // Same availability test as DayHandle, but no keys are saved and no prompt is
                // shown.
                if (item2.Value.time > curTime || item2.Value.limit > level)

                    continue;

                item = new SubjectData(this.root, this.key + item2.Value.id.ToString(), item2.Value.id);
                this.datas[item2.Value.id] = item;
                item.Init();
            }
        }
    }
}
