/*
 * Queues events and shows them one at a time. Start dequeues until an event stays current, handing
 * each to the handler registered under its name. That handler later calls Finish, which records
 * the event with EventPdr, closes the popup and runs Start again. AppendEvent only queues, so
 * nothing shows until Start is called, and Stop halts everything until Init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Event;

namespace SchoolMaster.Base
{
	/// <summary>
	/// 事件管理: 事件排队, 逐个交给按名字注册的处理器显示; 处理器 Finish 后显示下一个
	/// </summary>
	public class EventManager
	{
		StageManager _stage_manager;
		Dictionary<string, BasicHandler> _handler_dict = new Dictionary<string, BasicHandler>();
		Queue<EventInfo> _event_queue = new Queue<EventInfo>();
		//正在显示的事件
		EventInfo _current;
		bool _stopped;

		public EventManager(StageManager manager)
		{
			_stage_manager = manager;
		}

		public void RegisterHandler(string name, BasicHandler handler)
		{
			// Re-registering a name replaces the earlier handler.
			_handler_dict[name] = handler;
		}

		public EventInfo AllocEvent()
		{
			return new EventInfo();
		}

		public void AppendEvent(EventInfo ev)
		{
			_event_queue.Enqueue(ev);
		}

		/// <summary>
		/// 每局开始: 清空队列 (包括读档时排进来的), 处理器读取窗体配置
		/// </summary>
		public void Init()
		{
			_event_queue.Clear();
			_current = null;
			_stopped = false;
			foreach (var v in _handler_dict.Values)
			{
				v.Init();
			}
		}

		/// <summary>
		/// 没有事件在显示时显示下一个; 未注册的名字跳过, OnHandle 返回 false 的马上结束
		/// </summary>
		public void Start()
		{
			while (!_stopped && _current == null && _event_queue.Count > 0)
			{
				EventInfo ev = _event_queue.Dequeue();
				BasicHandler handler;
				if (!_handler_dict.TryGetValue(ev.name, out handler))
				{
					// The unknown event is logged and dropped, not requeued.
					Debug.LogError(ev.name);
					continue;
				}
				_current = ev;
				try
				{
					// If the handler called Finish while inside Handle, _current may already hold
					// a later event, so it is cleared only while it still holds ev.
					if (!handler.Handle(ev) && _current == ev)
					{
						_current = null;
					}
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					if (_current == ev)
					{
						_current = null;
					}
				}
			}
		}

		/// <summary>
		/// 处理器结束事件: 记下必发事件, 关闭弹窗, 显示下一个; 已结束的事件再次结束时忽略
		/// </summary>
		public void Finish(EventInfo ev)
		{
			if (ev == null || ev != _current)
			{
				return;
			}
			_current = null;
			_stage_manager.EventPdr.RecordMust(ev.name);
			_stage_manager.PopupControl.Close();
			Start();
		}

		public void Stop()
		{
			_stopped = true;
			_event_queue.Clear();
			_current = null;
		}
	}
}
