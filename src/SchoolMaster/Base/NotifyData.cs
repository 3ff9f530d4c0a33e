/*
 * Declares one- and two-argument notification delegates and a marker interface for root managers.
 * NotifyData raises a delegate only when it has subscribers. ElementData ties an element to the
 * root manager passed to its constructor and leaves Init and Reset to subclasses.
 */
namespace SchoolMaster.Base
{
    /// <summary>
    /// 通知事件
    /// </summary>
    public delegate void NotifyEvent<T>(T info);

    /// <summary>
    /// 双参数通知事件
    /// </summary>
    public delegate void NotifyEvent<T1, T2>(T1 arg1, T2 arg2);

    /// <summary>
    /// 根数据管理标记
    /// </summary>
    public interface IRootManager
    {
    }

    /// <summary>
    /// 可发出通知的数据
    /// </summary>
    public abstract class NotifyData
    {
        /// <summary>
        /// 发出通知(没有订阅者时不做任何事)
        /// </summary>
        protected void DoNotifyEvent<T>(NotifyEvent<T> evt, T info)
        {
            if (evt != null)
                evt(info);
        }

        protected void DoNotifyEvent<T1, T2>(NotifyEvent<T1, T2> evt, T1 arg1, T2 arg2)
        {
            if (evt != null)
                evt(arg1, arg2);
        }
    }

    /// <summary>
    /// 属于某个根数据的元素
    /// </summary>
    public abstract class ElementData<T> : NotifyData where T : IRootManager
    {
        protected T root;

        /// <summary>
        /// Outside code reads the root only through this getter, while subclasses can still reach
        /// the protected field.
        /// </summary>
        public T Root { get { return root; } }

        public ElementData(T root)
        {
            this.root = root;
        }

        public abstract void Init();

        public abstract void Reset();
    }
}
