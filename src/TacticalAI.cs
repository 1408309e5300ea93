/*
 * Wraps a StrategicAI for one CPU controller: the constructor subscribes to the strategy's events
 * and starts it, and Destroy unsubscribes before stopping it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TacticalAI
{
	private CpuController cpu;
	private StrategicAI strategy;
	Queue<AITask> tasks = new Queue<AITask>();

	public TacticalAI(CpuController _cpu)
	{
		cpu = _cpu;
		strategy = new StrategicAI();
		strategy.OnTaskAdded += OnTaskAddedHandler;
		strategy.OnTerminateCurrent += OnTasksTerminateHandler;
		strategy.Begin(cpu);
	}

	public void OnTaskAddedHandler(AITask _newTask)
	{
		// Tasks run as soon as the strategy announces them rather than being queued.
		_newTask.ProcessTask();
	}

	public void OnTasksTerminateHandler()
	{
		tasks.Clear();
	}

	public void processTasks()
	{
		foreach (AITask _task in tasks)
		{
			_task.ProcessTask();
		}
		tasks = new Queue<AITask>();
	}

	public void Destroy()
	{
		strategy.OnTaskAdded -= OnTaskAddedHandler;
		strategy.OnTerminateCurrent -= OnTasksTerminateHandler;
		strategy.Destroy();
	}

}
