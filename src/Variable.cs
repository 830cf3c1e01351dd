/// <summary>A value held by reference, so several owners share one setting.</summary>
public class Variable<T>
{
	public T Value;

	public Variable(T value)
	{
		Value = value;
	}
}
