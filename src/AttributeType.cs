/// <summary>
/// Character attributes upgraded with tokens; CM to FP are 0 to 3 because rows and token counts
/// are indexed by these values.
/// </summary>
public enum AttributeType
{
	CM = 0,
	DC = 1,
	DM = 2,
	FP = 3,
	NOTSET
}
