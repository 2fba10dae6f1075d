/*
 * Runs work handed in from other threads on Unity's main thread. Enqueue adds a closure to a
 * static queue under a lock, and Update drains that queue each frame, starting each item as a
 * coroutine on this component. Plain actions are wrapped in a coroutine that calls them and then
 * yields once. Instance throws until an Awake has registered an object.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour {

	private static readonly Queue<Action> _executionQueue = new Queue<Action>();
	private static UnityMainThreadDispatcher instance = null;

	private void Awake(){

		if (instance == null) {
			instance = this;
		}
	}

	public void Update()
	{
		lock(_executionQueue)
		{
			while (_executionQueue.Count > 0)
			{
				_executionQueue.Dequeue().Invoke();
			}
		}
	}

	public void Enqueue(IEnumerator action)
	{
		lock (_executionQueue)
		{
			_executionQueue.Enqueue(() =>
				{
					StartCoroutine(action);
				});
		}
	}

	public void Enqueue(Action action)
	{
		Enqueue(ActionWrapper(action));
	}

	IEnumerator ActionWrapper(Action a)
	{
		a();
		yield return null;
	}

	public static UnityMainThreadDispatcher Instance()
	{
		if (instance == null)
		{
			throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added the MainThreadExecutor Prefab to your scene.");
		}
		return instance;
	}
}
