/// <summary>
/// Texts of the not-enough popup and the screen its button opens.
/// </summary>
public class PopupData
{
	public string popupTitle;
	public string popupDescription;
	public string gotoScreenName;

	public PopupData(string popupTitle, string popupDescription, string gotoScreenName)
	{
		this.popupTitle = popupTitle;
		this.popupDescription = popupDescription;
		this.gotoScreenName = gotoScreenName;
	}
}
