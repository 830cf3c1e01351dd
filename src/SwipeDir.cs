/// <summary>
/// Direction a swipe is read as; Running.HandleSwipe acts on Up, Down, Left and Right.
/// </summary>
public enum SwipeDir
{
	None,
	Up,
	Down,
	Left,
	Right,
}
