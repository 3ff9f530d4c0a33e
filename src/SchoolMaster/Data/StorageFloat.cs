/*
 * Holds one float under its own key. Init reads the stored value without writing it back. The
 * Value setter saves each new value straight away, while Reset only zeroes the field in memory.
 */
using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Persisted float: every assignment is stored at once.
    /// </summary>
    public class StorageFloat : ElementData<SchoolData>
    {
        protected string key;
        protected float value;

        public float Value
        {
            get { return value; }
            set
            {
                this.value = value;
                root.StorageMgr.SaveFloat(key, value);
            }
        }

        public StorageFloat(SchoolData school, string key) : base(school)
        {
            this.key = key;
        }

        public override void Init()
        {
            value = root.StorageMgr.LoadFloat(key);
        }

        public override void Reset()
        {
            value = 0;
        }
    }
}
