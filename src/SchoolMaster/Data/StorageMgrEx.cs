/*
 * Manager base for collections whose entries are StorageData records kept under their own keys.
 * Removing an entry also deletes its stored data, and the manager itself packs no table.
 */
using SchoolMaster.Base;

using System.Collections;

namespace SchoolMaster.Data
{
    public abstract class StorageMgrEx<T> : StorageMgr<T> where T : StorageData
    {
        public StorageMgrEx(SchoolData school, string key) : base(school, key) { }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id">数据ID</param>
        public override void Remove(int id)
        {
            var data = GetData(id);
            if (data == null)
                return;
            data.Delete();
            datas.Remove(id);
        }

        protected override void Init(Hashtable table) { }
        protected override Hashtable Pack()
        {
            return null;
        }
    }
}
