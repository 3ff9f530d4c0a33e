/*
 * Keeps an int-to-int map for one school and mirrors it to storage as a single table under its key
 * through root.StorageMgr. Init() fills the map from the stored table. Every mutating call
 * (Update, both Appends, Remove, Reset(dict), Clear and Init(dict)) re-encodes the whole map and
 * saves it, while Reset() only empties memory. Reads return 0 for absent ids.
 */
using SchoolMaster.Base;
using System.Collections.Generic;

namespace SchoolMaster.Data
{
    public class StorageDict : ElementData<SchoolData>
    {
        protected string key;

        protected Dictionary<int, int> datas;
        /// <summary>
        /// The live map: edits made through it are not written out until a later mutating call
        /// saves the whole map.
        /// </summary>
        public Dictionary<int, int> Datas { get { return datas; } }

        public StorageDict(SchoolData school, string key) : base(school)
        {
            this.key = key;
            this.datas = new Dictionary<int, int>();
        }

        /**
         * 获取键值对的值
         *
         * @param id 键值
         * 
         * @return 值
         */
        public int Value(int id)
        {
            // Absent ids read as 0, so callers cannot tell a missing entry from a stored zero; Get
            // behaves the same way.
            if (!datas.ContainsKey(id))
                return 0;
            return datas[id];
        }

        /**
         * 更新一个数据键值对
         * 
         * @param id 数据的键值
         * @param value 数据的内容
         */
        public void Update(int id, int value)
        {
            datas[id] = value;

            Save();
        }
        /**
         * 获取一个数据
         *
         * @param id 数据的键值
         * 
         * @return 数据的内容
         */
        public int Get(int id)
        {
            if (datas.ContainsKey(id))
                return datas[id];
            return 0;
        }
        /**
         * 增加一个数据
         *
         * @param id 数据的键值
         * @param value 增加的数值
         */
        public void Append(int id, int value)
        {
            if (!datas.ContainsKey(id))
                datas[id] = value;
            else
                datas[id] += value;

            Save();
        }
        /**
         * 增加一个数据
         *
         * @param id 数据的键值   
         * @param value 增加的数值
         * @param up_limit 数据的增加上限
         * @param dw_limit 数据的增加下限指
         */
        public void Append(int id, int value, int up_limit, int dw_limit = 0)
        {
            // A new id starts at value and is then clamped like an existing one. For example,
            // stored 8 plus value 5 gives 13, which an up_limit of 10 cuts to 10.
            if (!datas.ContainsKey(id))
                datas[id] = value;
            else
                datas[id] += value;
            if (datas[id] > up_limit)
                datas[id] = up_limit;
            if (datas[id] < dw_limit)
                datas[id] = dw_limit;

            Save();
        }
        /**
         * 减少一个数据
         *
         * @param id 数据的键值 
         */
        public void Remove(int id)
        {
            // An absent id returns without saving.
            if (!datas.ContainsKey(id))
                return;
            datas.Remove(id);
            Save();
        }
        /**
         * 重置数据的键值对
         * 
         * @param dcit 键值对
         */
        public void Reset(Dictionary<int, int> dict)
        {
            // Replaces rather than merges, so an empty dict leaves the map empty and saves that.
            datas.Clear();
            foreach (var itpair in dict)
                datas[itpair.Key] = itpair.Value;
            Save();
        }
        /**
         * 清空数据
         */
        public void Clear()
        {
            datas.Clear();
            Save();
        }
        /**
         * 初始化数据的键值对
         * 
         * @param dcit 键值对
         */
        public void Init(Dictionary<int, int> dict)
        {
            if (dict == null)
                return;
            // Merges over existing entries without clearing, then saves with create set.
            // StorageMgr then records the key without rewriting its key list at once.
            foreach (var itpair in dict)
                datas[itpair.Key] = itpair.Value;
            Save(true);
        }

        public override void Init()
        {
            //加载数据
            DataCodeTool.Decode(root.StorageMgr.LoadTable(key), datas);
        }
        /// <summary>
        /// Empties memory only; nothing is saved, unlike Clear.
        /// </summary>
        public override void Reset()
        {
            datas.Clear();
        }

        protected virtual void Save(bool create = false)
        {
            root.StorageMgr.SaveTable(key, DataCodeTool.Encode(datas), create);
        }
    }
}
