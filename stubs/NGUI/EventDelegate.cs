// Stand-in for NGUI (third-party UI kit): EventDelegate, the callbacks a scene binds to a widget's event (UIToggle.onChange).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			del.mCallback();
		}
	}
}
