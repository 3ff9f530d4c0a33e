/*
 * Holds one college's teachers by ident and writes the whole group as one table after each change.
 * New teachers, including the random ones from CreateNpcs, get their ident from AppendNpc, which
 * saves once per teacher. Pack keys each teacher by its ident as text, and Init rebuilds the
 * dictionary from the ident stored inside each entry.
 */
using System.Collections;
using System.Collections.Generic;

using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// The named teachers of one college (or its pool of candidates), all saved in one table
    /// keyed by Ident. Idents start at 1, since a project master of 0 or less means none.
    /// </summary>
    public class TeacherNpcs : StorageMgr<TeacherNpc>
    {
        private CollegeData colg;

        public TeacherNpcs(SchoolData school, string root, CollegeData colg) : base(school, root)
        {
            this.colg = colg;
        }

        /// <summary>
        /// 加入一个教师, 分配新的ID
        /// </summary>
        public void AppendNpc(TeacherNpc npc)
        {
            // The new ident is one more than the largest in use, or 1 when the group is empty;
            // gaps are not reused, e.g. idents 1, 2 and 5 give 6.
            int ident = 1;
            foreach (int id in datas.Keys)
            {
                if (id >= ident)
                    ident = id + 1;
            }
            npc.Ident = ident;
            datas[ident] = npc;
            Save(false);
        }

        /// <summary>
        /// 随机生成教师
        /// </summary>
        public void CreateNpcs(int level, int count)
        {
            TeacherNpc npc;
            RecruitMgr recruit = colg.RecruitMgr;
            TeacherLevel lconf = ConfManager.Instance.TeacherLevels[level];
            int year = root.TimeMgr.CurrentYear;
            for (int i = 0; i < count; ++i)
            {
                npc = new TeacherNpc(root);
                npc.Name = recruit.RandomName();
                npc.Level = level;
                npc.Skill = recruit.RandomSkill(false);
                npc.Wage = recruit.RandomWage(level);
                npc.Point = CommonTool.Random(lconf.min_point, lconf.max_point + 1);
                // Birth is the current year less a random age from the level's range.
                npc.Birth = year - CommonTool.Random(lconf.min_age, lconf.max_age + 1);
                AppendNpc(npc);
            }
        }

        public void RemoveNpc(int ident)
        {
            // Saves only if the ident was present.
            if (datas.Remove(ident))
                Save(false);
        }

        public void RemoveNpcs(List<TeacherNpc> npcs)
        {
            // Idents that are not held are skipped; the table is saved once, after all removals.
            foreach (TeacherNpc npc in npcs)
                datas.Remove(npc.Ident);
            Save(false);
        }

        public int TotalCount()
        {
            return datas.Count;
        }

        public int TotalWage()
        {
            int wage = 0;
            foreach (TeacherNpc npc in datas.Values)
                wage += npc.Wage;
            return wage;
        }

        protected override void Init(Hashtable table)
        {
            datas.Clear();
            // A missing table leaves the group empty.
            if (table == null)
                return;
            TeacherNpc npc;
            foreach (DictionaryEntry item in table)
            {
                npc = new TeacherNpc(root);
                npc.Init(item.Value as Hashtable);
                // Keyed by the ident read from the entry's data, not by the table key.
                datas[npc.Ident] = npc;
            }
        }

        protected override Hashtable Pack()
        {
            Hashtable table = new Hashtable();
            foreach (TeacherNpc npc in datas.Values)
                table[npc.Ident.ToString()] = npc.Pack();
            return table;
        }
    }
}
