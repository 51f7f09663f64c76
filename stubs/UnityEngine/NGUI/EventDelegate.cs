// Stand-in for NGUI's EventDelegate: a handler set on a widget, a script's method called by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public Object[] parameters;

	EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName, params Object[] parameters)
	{
		this.target = target;
		this.methodName = methodName;
		this.parameters = parameters;
	}

	public void Execute()
	{
		MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method.Invoke(target, parameters);
	}

	/// <summary>
	/// Runs each handler of the list; a handler may change the list while it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}
