/// <summary>
/// Holds the data of the not-enough popup that NotEnoughPopup reads when it shows.
/// </summary>
public class InAppManager
{
	public static InAppManager instance { get; private set; }

	private PopupData _popupData;

	public static void Init()
	{
		if (instance == null)
		{
			instance = new InAppManager();
		}
	}

	public void SetPopupData(PopupData data)
	{
		_popupData = data;
	}

	public PopupData GetPopupData()
	{
		return _popupData;
	}
}
