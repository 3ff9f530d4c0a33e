namespace SchoolMaster.Base
{
	/// <summary>
	/// 事件触发器: 到期时 Work 调用 OnWork
	/// </summary>
	public abstract class EventTrigger<T>
	{
		//每局开始
		public virtual void Init() {}

		//重置
		public virtual void Reset() {}

		//触发
		public void Work()
		{
			OnWork();
		}

		//触发处理
		protected abstract void OnWork();
	}

	/// <summary>
	/// 事件产生器: 管理触发器, 按日期触发
	/// </summary>
	public interface IEventProducer<T>
	{
		void Init();

		void Work();

		void Reset();

		EventTrigger<T> GetEventTrigger(string name);

		void RegisterTrigger(string name, EventTrigger<T> trigger);

		void UnRegisterTrigger(string name);
	}
}
