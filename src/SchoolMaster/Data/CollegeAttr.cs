/*
 * Holds a college's config ident, founding date and three integer values, and saves whenever one
 * of those values changes through its IntData handler. Create stamps the founding date from the
 * school clock. Init and Pack move the fields through a Hashtable, and Reset returns them to the
 * constructor's defaults.
 */
using System.Collections;

using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// 学院属性: config id, level, impact and repute (whole numbers, unlike the school's) and the
    /// founding date. Every change is saved.
    /// </summary>
    public class CollegeAttr : StorageData
    {
        private int ident;
        private int birth;
        private IntData level;
        private IntData impact;
        private IntData repute;

        public int Ident { get { return ident; } }

        /// <summary>
        /// 创建日期 yyyymmdd
        /// </summary>
        public int Birth { get { return birth; } }

        public IntData Level { get { return level; } }

        public IntData Impact { get { return impact; } }

        public IntData Repute { get { return repute; } }

        public CollegeAttr(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            birth = 0;
            // Of the three values, only repute is given a negative lower argument (int.MinValue);
            // level's is 1 and impact's is 0.
            level = new IntData(1, 1, int.MaxValue);
            impact = new IntData(0, 0, int.MaxValue);
            repute = new IntData(0, int.MinValue, int.MaxValue);
            level.OnValueChange += OnValueChange;
            impact.OnValueChange += OnValueChange;
            repute.OnValueChange += OnValueChange;
        }

        private void OnValueChange(int old, int now)
        {
            Save(false);
        }

        protected override void Create()
        {
            // Set before base.Create runs, so that step already sees the date.
            birth = root.TimeMgr.CurrentTime;
            base.Create();
        }

        public override void Reset()
        {
            birth = 0;
            level.Value = 1;
            impact.Value = 0;
            repute.Value = 0;
        }

        protected override void Init(Hashtable table)
        {
            // tmp is set to each field's default before its read: 1 for level, and 0 for impact
            // and repute. A value the parse leaves unset therefore falls back to that default
            // rather than to the previous field's value.
            int tmp = 1;
            DataParseTool.Parse(table, "birth", ref birth);
            DataParseTool.Parse(table, "level", ref tmp);
            level.Value = tmp;
            tmp = 0;
            DataParseTool.Parse(table, "impact", ref tmp);
            impact.Value = tmp;
            tmp = 0;
            DataParseTool.Parse(table, "repute", ref tmp);
            repute.Value = tmp;
        }

        protected override Hashtable Pack()
        {
            // ident is written here but Init never reads it back; the constructor supplies it.
            return new Hashtable()
            {
                {"ident", ident}, {"birth", birth}, {"level", level.Value},
                {"impact", impact.Value}, {"repute", repute.Value}
            };
        }
    }
}
