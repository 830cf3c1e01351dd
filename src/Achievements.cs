/// <summary>
/// The achievement list read from Resources/Text/Achievements, in the tasks' row format.
/// </summary>
public static class Achievements
{
	public static TasksData.Task[] achievements = new TasksData.Task[0];

	public static void LoadFile()
	{
		achievements = TasksData.Load("Text/Achievements");
	}
}
