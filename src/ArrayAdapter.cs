using System.Collections.Generic;

/// <summary>
/// Read access by index to a list of rows for scroll views.
/// </summary>
public class ArrayAdapter<T>
{
	protected List<T> _dataList;

	public ArrayAdapter(List<T> list)
	{
		_dataList = list;
	}

	public int GetCount()
	{
		return _dataList == null ? 0 : _dataList.Count;
	}

	public T GetItem(int index)
	{
		return _dataList[index];
	}
}
