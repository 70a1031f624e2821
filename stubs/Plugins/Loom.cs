// Stand-in for the Loom main-thread dispatcher: actions queued from any thread run in this component's next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
    readonly List<Action> mQueue = new List<Action>();

    public void QueueOnMainThread(Action action)
    {
        lock (mQueue) mQueue.Add(action);
    }

    void Update()
    {
        Action[] actions;
        lock (mQueue)
        {
            actions = mQueue.ToArray();
            mQueue.Clear();
        }
        foreach (Action a in actions) a();
    }
}
