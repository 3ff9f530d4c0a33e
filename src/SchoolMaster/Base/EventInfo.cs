using System.Collections.Generic;

namespace SchoolMaster.Base
{
	/// <summary>
	/// 事件: 名字对应处理器, 参数按键存放
	/// </summary>
	public class EventInfo
	{
		public string name;

		public Dictionary<string, object> args = new Dictionary<string, object>();
	}
}
