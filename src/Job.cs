using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that runs without an owning MonoBehaviour and survives level loads. Yielding a job
/// from another coroutine waits until the job has ended.
/// </summary>
public class Job : IEnumerator
{
    /// <summary>
    /// Raised once the job has ended; the argument is true when it was stopped by Kill.
    /// </summary>
    public event Action<bool> OnJobCompleted;

    private static JobRunner runner;

    private IEnumerator routine;
    private bool running;

    public Job(IEnumerator _routine)
    {
        routine = _routine;
    }

    public static Job Make(IEnumerator _routine, bool _start = true)
    {
        Job _job = new Job(_routine);
        if (_start)
        {
            _job.Start();
        }
        return _job;
    }

    public void Start()
    {
        if (running)
        {
            return;
        }
        if (runner == null)
        {
            GameObject _go = new GameObject("_JobRunner");
            UnityEngine.Object.DontDestroyOnLoad(_go);
            runner = _go.AddComponent<JobRunner>();
        }
        running = true;
        runner.StartCoroutine(Run());
    }

    /// <summary>
    /// Stops the job; its routine is not stepped again.
    /// </summary>
    public void Kill()
    {
        if (!running)
        {
            return;
        }
        running = false;
        NotifyCompleted(true);
    }

    private IEnumerator Run()
    {
        // The routine's first step waits a frame, so the caller can finish setting up what it reads.
        yield return null;
        while (running)
        {
            if (routine.MoveNext())
            {
                yield return routine.Current;
            }
            else
            {
                running = false;
                NotifyCompleted(false);
            }
        }
    }

    private void NotifyCompleted(bool _killed)
    {
        if (OnJobCompleted != null)
        {
            OnJobCompleted(_killed);
        }
    }

    // IEnumerator: the engine steps a yielded job as a nested routine until it has ended.
    object IEnumerator.Current { get { return null; } }

    bool IEnumerator.MoveNext() { return running; }

    void IEnumerator.Reset() { }

    private class JobRunner : MonoBehaviour { }
}
