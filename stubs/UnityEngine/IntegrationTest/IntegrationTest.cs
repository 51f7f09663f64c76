// Stand-in for Unity's integration test tools: a test reports its result, a runner reads it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
	/// <summary>
	/// The test object being run; Pass and Fail without an object report for it.
	/// </summary>
	public static GameObject Current;

	/// <summary>
	/// The result of each test object that has reported: true passed, false failed.
	/// </summary>
	public static readonly Dictionary<GameObject, bool> Results = new Dictionary<GameObject, bool>();

	public static void Pass()
	{
		Pass(Current);
	}

	public static void Pass(GameObject go)
	{
		Results[go] = true;
	}

	public static void Fail(string reason = null)
	{
		Fail(Current, reason);
	}

	public static void Fail(GameObject go, string reason = null)
	{
		Results[go] = false;
		if (reason != null)
		{
			Debug.Log(go.name + " failed: " + reason);
		}
	}

	/// <summary>
	/// Seconds the test may run before it counts as failed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TimeoutAttribute : Attribute
	{
		public readonly float timeout;

		public TimeoutAttribute(float seconds)
		{
			timeout = seconds;
		}
	}

	/// <summary>
	/// A test script that the runner adds for the named group.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DynamicTestAttribute : Attribute
	{
		public readonly string sceneName;

		public DynamicTestAttribute(string sceneName)
		{
			this.sceneName = sceneName;
		}
	}
}
