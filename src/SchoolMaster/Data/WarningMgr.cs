/*
 * Keeps the warnings in a StorageDict under a key of its own. Load and Create both just load that
 * dict, so this class reads and writes no table of its own. That is why Init(table) is empty and
 * Pack returns null.
 */
using System.Collections;
using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Warnings given to the school: warning kind to its current level.
    /// </summary>
    public class WarningMgr : StorageData
    {
        private StorageDict info;

        public StorageDict Info
        {
            get { return info; }
        }

        public WarningMgr(SchoolData school, string root) : base(school, root)
        {
            info = new StorageDict(school, key + "_info");
        }

        protected override void Load()
        {
            info.Init();
        }

        protected override void Create()
        {
            info.Init();
        }

        public override void Reset()
        {
            info.Reset();
        }

        protected override void Init(Hashtable table)
        {
        }

        protected override Hashtable Pack()
        {
            return null;
        }
    }
}
