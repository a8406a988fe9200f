// Replacement of NGUI's EventDelegate: a parameterless callback kept in a widget's event list.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback callback)
	{
		mCallback = callback;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (callback.Equals(del.mCallback))
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	// Runs the callback unless its target behaviour has been destroyed.
	public void Execute()
	{
		UnityEngine.Object target = mCallback.Target as UnityEngine.Object;
		if (mCallback.Target is UnityEngine.Object && target == null)
		{
			return;
		}
		mCallback();
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}
