using System.Collections.Generic;

/// <summary>
/// Counts what the player did against the tasks and achievements. Progress is the best value
/// reported for a target; a row that reaches its amount pays its reward once, and a finished task
/// asks the main menu for the task popup.
/// </summary>
public class TasksManager
{
	private static TasksManager _instance;

	public static TasksManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TasksManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// taskIndex limits the report to one task; -1 reports to every task and achievement.
	/// </summary>
	public void PlayerDidThis(TaskTarget target, int value, int taskIndex)
	{
		GameDataInfo data = GameDataInfo.Instance;
		if (Count(TasksData.tasks, data.TaskProgress, target, value, taskIndex))
		{
			data.shouldShowTaskPopup = true;
			data.hasShownTaskPopup = false;
		}
		if (taskIndex == -1)
		{
			Count(Achievements.achievements, data.AchievementProgress, target, value, -1);
		}
	}

	private static bool Count(TasksData.Task[] rows, List<int> progress, TaskTarget target, int value, int index)
	{
		GameDataInfo data = GameDataInfo.Instance;
		bool finished = false;
		while (progress.Count < rows.Length)
		{
			progress.Add(0);
		}
		for (int i = 0; i < rows.Length; i++)
		{
			if (rows[i].target != target || (index != -1 && index != i) || value <= progress[i])
				continue;
			bool wasDone = progress[i] >= rows[i].amount;
			progress[i] = value;
			if (!wasDone && value >= rows[i].amount)
			{
				data.amountOfCoins += rows[i].reward;
				finished = true;
			}
		}
		data.SetDirty();
		return finished;
	}
}
