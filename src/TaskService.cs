/*
 * Runs a caller's iterator as a coroutine on a host GameObject created on first use of Instance.
 * The iterator is wrapped in a Task that can be started, paused, resumed and stopped. Run steps
 * the iterator only while the task is unpaused and its run number is current. Stop and each Start
 * change that number, so an old coroutine exits at its next step without calling finish. Finish
 * gets true from Stop and false when the iterator ends.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 协程任务服务: 任务在帧循环上运行协程, 可开始/暂停/继续/停止, 结束时回调 (manual 表示被停止)
/// </summary>
public class TaskService : MonoBehaviour
{
	private static TaskService _instance;

	public static TaskService Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("TaskService").AddComponent<TaskService>();
			}
			return _instance;
		}
	}

	public delegate void FinishedHandler(bool manual);

	public Task CreateTask(Func<IEnumerator> work, FinishedHandler finish, bool auto)
	{
		Task task = new Task(this, work, finish);
		if (auto)
		{
			task.Start();
		}
		return task;
	}

	public class Task
	{
		TaskService _service;
		Func<IEnumerator> _work;
		FinishedHandler _finish;
		bool _running;
		bool _paused;
		//每次开始或停止加一, 旧的协程据此退出
		int _run_id;

		public Task(TaskService service, Func<IEnumerator> work, FinishedHandler finish)
		{
			_service = service;
			_work = work;
			_finish = finish;
		}

		//已在运行时不再开第二个协程
		public void Start()
		{
			if (_running)
			{
				return;
			}
			_running = true;
			_paused = false;
			_service.StartCoroutine(Run(++_run_id));
		}

		/// <summary>
		/// Pause only stops stepping the iterator; a wait the work has already yielded still
		/// completes first.
		/// </summary>
		public void Pause()
		{
			_paused = true;
		}

		public void Conti()
		{
			_paused = false;
		}

		public void Stop()
		{
			if (!_running)
			{
				return;
			}
			_running = false;
			_run_id++;
			if (_finish != null)
			{
				_finish(true);
			}
		}

		IEnumerator Run(int run_id)
		{
			// _work is called anew on each Start, so a task started again after Stop begins its
			// work from the start.
			IEnumerator work = _work();
			while (run_id == _run_id)
			{
				if (_paused)
				{
					yield return null;
					continue;
				}
				if (!work.MoveNext())
				{
					break;
				}
				yield return work.Current;
			}
			if (run_id != _run_id)
			{
				yield break;
			}
			_running = false;
			if (_finish != null)
			{
				_finish(false);
			}
		}
	}
}
