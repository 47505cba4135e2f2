/*
 * Runs a task at once on the caller's thread, or queues it for one background thread started by
 * the first Submit. pending counts queued and running tasks, so WaitAll blocks until the worker
 * has finished each one. Submit, WaitAll and the worker share the queue as their lock and wake
 * each other with PulseAll.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace GameBasic
{
	/// <summary>
	/// 任务：Execute在当前线程立即执行；Submit放入队列，由一个后台线程按提交顺序执行
	/// </summary>
	public class PoolingTask
	{
		static readonly Queue<PoolingTask> queue = new Queue<PoolingTask>();
		static Thread worker;
		static int pending;

		protected Action executeImpl;

		public void Execute()
		{
			if (executeImpl != null)
				executeImpl();
		}

		public void Submit()
		{
			lock (queue)
			{
				queue.Enqueue(this);
				pending++;
				if (worker == null)
				{
					worker = new Thread(Work);
					worker.IsBackground = true;
					worker.Start();
				}
				Monitor.PulseAll(queue);
			}
		}

		/// <summary>
		/// 等待队列中所有任务执行完（退出前调用）
		/// </summary>
		public static void WaitAll()
		{
			lock (queue)
			{
				while (pending > 0)
					Monitor.Wait(queue);
			}
		}

		static void Work()
		{
			while (true)
			{
				PoolingTask task;
				lock (queue)
				{
					while (queue.Count == 0)
						Monitor.Wait(queue);
					task = queue.Dequeue();
				}
				try
				{
					task.Execute();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				lock (queue)
				{
					// Lowered after Execute even when it threw, so WaitAll still returns after a
					// failed task.
					pending--;
					Monitor.PulseAll(queue);
				}
			}
		}
	}
}
