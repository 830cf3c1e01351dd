/// <summary>
/// What a task or achievement counts; saved tables store the numeric value.
/// </summary>
public enum TaskTarget
{
	HaveCharacters = 0,
	TimeDeath = 1
}
