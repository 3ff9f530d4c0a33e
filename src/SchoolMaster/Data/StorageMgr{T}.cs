/*
 * Holds a school's entries of type T by integer id under one storage key. Lookup and removal act
 * on the in-memory dictionary only, and Reset empties it without saving.
 */
using System.Collections.Generic;

using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    public abstract class StorageMgr<T> : StorageData where T : NotifyData
    {
        /// <summary>
        /// 存储数据集合
        /// </summary>
        protected Dictionary<int, T> datas;

        /// <summary>
        /// 数据集合属性
        /// </summary>
        public Dictionary<int, T> Datas { get { return datas; } }

        public StorageMgr(SchoolData school, string key) : base(school, key)
        {
            datas = new Dictionary<int, T>();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="id">数据ID</param>
        public virtual T GetData(int id)
        {
            // Absent ids give default(T), which is null when T is a class; StorageMgrEx.Remove
            // relies on that to skip unknown ids.
            if (!datas.ContainsKey(id))
                return default(T);
            return datas[id];
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id">数据ID</param>
        public virtual void Remove(int id)
        {
            datas.Remove(id);
        }

        public override void Reset()
        {
            datas.Clear();
        }
    }
}
