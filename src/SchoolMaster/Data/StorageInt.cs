/*
 * Holds one int under its own key. Init() reads the stored value, Init(value) writes a starting
 * value as a new entry, and the Value setter saves every assignment. Reset zeroes the field
 * without writing.
 */
using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Persisted int: every assignment is stored at once.
    /// </summary>
    public class StorageInt : ElementData<SchoolData>
    {
        protected string key;
        protected int value;

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                root.StorageMgr.SaveInt(key, value);
            }
        }

        public StorageInt(SchoolData school, string key) : base(school)
        {
            this.key = key;
        }

        public override void Init()
        {
            value = root.StorageMgr.LoadInt(key);
        }

        /// <summary>
        /// 以初始值创建
        /// </summary>
        public void Init(int value)
        {
            this.value = value;
            // Passes create as true, just as table records do on their first save.
            root.StorageMgr.SaveInt(key, value, true);
        }

        public override void Reset()
        {
            value = 0;
        }
    }
}
