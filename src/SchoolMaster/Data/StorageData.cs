using System.Collections;

using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Saved part of a school under its own key. Init loads it when the slot holds the key, else
    /// creates it; the calendar drives the day, month and year handlers from construction on.
    /// </summary>
    public abstract class StorageData : ElementData<SchoolData>
    {
        protected string key;

        public StorageData(SchoolData school, string key) : base(school)
        {
            this.key = key;
            school.TimeMgr.OnDayChange += DayHandle;
            school.TimeMgr.OnMonthChange += MonthHandle;
            school.TimeMgr.OnYearChange += YearHandle;
        }

        /// <summary>
        /// 加载或创建
        /// </summary>
        public override void Init()
        {
            if (root.StorageMgr.Contain(key))
                Load();
            else
                Create();
        }

        /// <summary>
        /// 删除存储数据
        /// </summary>
        public void Delete()
        {
            root.TimeMgr.OnDayChange -= DayHandle;
            root.TimeMgr.OnMonthChange -= MonthHandle;
            root.TimeMgr.OnYearChange -= YearHandle;
            root.StorageMgr.Delete(key);
        }

        protected virtual void Load()
        {
            Init(root.StorageMgr.LoadTable(key));
        }

        protected virtual void Create()
        {
            Save(true);
        }

        protected virtual void DayHandle() { }

        protected virtual void MonthHandle() { }

        protected virtual void YearHandle() { }

        protected void Save(bool create = false)
        {
            root.StorageMgr.SaveTable(key, Pack(), create);
        }

        protected abstract void Init(Hashtable table);

        protected abstract Hashtable Pack();
    }
}
