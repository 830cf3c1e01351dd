/// <summary>The music loop for each part of the game.</summary>
public enum LoopType
{
	ingame,
	endlessStart,
	race,
	raceStart,
}
