/*
 * Keeps a set of ints under one key, encoded as an array. Init replaces the set with the stored
 * one, and Append, Clear and Reset(set) save the full set after each change.
 */
using System.Collections.Generic;

using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Persisted set of ints: every change rewrites the whole set under its key.
    /// </summary>
    public class StorageSetI : ElementData<SchoolData>
    {
        protected string key;
        protected HashSet<int> datas;

        /// <summary>
        /// The live set: changes made through it are not saved until the next Append, Clear or
        /// Reset(set).
        /// </summary>
        public HashSet<int> Datas { get { return datas; } }

        public StorageSetI(SchoolData school, string key) : base(school)
        {
            this.key = key;
            this.datas = new HashSet<int>();
        }

        public bool Exist(int id)
        {
            return datas.Contains(id);
        }

        public void Append(int id)
        {
            // Adding an id that is already present leaves the set as it is but still saves.
            datas.Add(id);
            Save();
        }

        public void Clear()
        {
            datas.Clear();
            Save();
        }

        /// <summary>
        /// 替换全部数据
        /// </summary>
        public void Reset(HashSet<int> set)
        {
            // The argument is copied into this set, so later changes to the argument do not carry
            // over.
            datas.Clear();
            datas.UnionWith(set);
            Save();
        }

        public override void Init()
        {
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
