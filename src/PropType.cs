/// <summary>
/// Items counted in GameDataInfo's upgrade amounts and priced in Upgrades. Saved data stores them
/// as numbers, so new members go at the end, before _notset.
/// </summary>
public enum PropType
{
	helmet = 0,
	sliverChest = 1,
	scorebooster = 2,
	headsprint = 3,
	flypack = 4,
	attributeCM = 5,
	attributeDC = 6,
	attributeDM = 7,
	attributeFP = 8,
	_notset = 9
}
