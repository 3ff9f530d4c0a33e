/*
 * Keeps a set of strings under one key, encoded as an array. Init swaps in the stored set, Append
 * and Clear save it whole after each change, and Reset only empties it in memory.
 */
using System.Collections.Generic;

using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Persisted set of strings: every change rewrites the whole set under its key.
    /// </summary>
    public class StorageSetS : ElementData<SchoolData>
    {
        protected string key;
        protected HashSet<string> datas;

        public StorageSetS(SchoolData school, string key) : base(school)
        {
            this.key = key;
            this.datas = new HashSet<string>();
        }

        public bool Exist(string id)
        {
            return datas.Contains(id);
        }

        public void Append(string id)
        {
            // The set ignores a duplicate id, yet it is saved again.
            datas.Add(id);
            Save();
        }

        public void Clear()
        {
            datas.Clear();
            Save();
        }

        public override void Init()
        {
            // Cleared first so that a reload never mixes old entries with stored ones.
            datas.Clear();
            DataCodeTool.Decode(root.StorageMgr.LoadArray(key), datas);
        }

        public override void Reset()
        {
            datas.Clear();
        }

        protected void Save()
        {
            root.StorageMgr.SaveArray(key, DataCodeTool.Encode(datas));
        }
    }
}
