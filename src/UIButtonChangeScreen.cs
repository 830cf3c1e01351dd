/// <summary>
/// Opens ScreenNameToOpen, or goes back one screen, the way screenChangeType says.
/// </summary>
public class UIButtonChangeScreen : UIBasicButton
{
	public enum ScreenChangeType
	{
		PushScreen,
		SwitchScreen,
		GoBack
	}

	/// <summary>
	/// PushScreen is the default; with either push or switch, a screen already in the stack is
	/// returned to and the screens above it dropped.
	/// </summary>
	public ScreenChangeType screenChangeType = ScreenChangeType.PushScreen;
	public string ScreenNameToOpen;

	protected override void OnActivate()
	{
		UIScreenController controller = UIScreenController.Instance;
		switch (screenChangeType)
		{
		case ScreenChangeType.PushScreen:
			controller.PushScreen(ScreenNameToOpen);
			break;
		case ScreenChangeType.SwitchScreen:
			controller.SwitchScreen(ScreenNameToOpen);
			break;
		case ScreenChangeType.GoBack:
			// Does nothing while only one screen is stacked; ScreenNameToOpen is ignored here.
			controller.GoBack();
			break;
		}
	}
}
