using System;
using UnityEngine;

/// <summary>
/// The task list read from Resources/Text/Tasks. Achievements use the same Task rows.
/// </summary>
public static class TasksData
{
	/// <summary>
	/// Done once the counted value reaches amount; pays reward coins.
	/// </summary>
	[Serializable]
	public class Task
	{
		public TaskTarget target;
		public int amount;
		public int reward;
		public string description;
	}

	[Serializable]
	public class Table
	{
		public Task[] tasks;
	}

	public static Task[] tasks = new Task[0];

	public static void LoadFiles()
	{
		tasks = Load("Text/Tasks");
	}

	public static Task[] Load(string path)
	{
		return JsonUtility.FromJson<Table>(Resources.Load<TextAsset>(path).text).tasks;
	}
}
