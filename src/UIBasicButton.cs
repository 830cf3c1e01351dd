using UnityEngine;

/// <summary>
/// A button acting on the message NGUI sends to the tapped GameObject that its trigger names.
/// </summary>
public abstract class UIBasicButton : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress
	}

	public Trigger trigger = Trigger.OnClick;

	protected abstract void OnActivate();

	public void OnClick()
	{
		if (trigger == Trigger.OnClick)
		{
			OnActivate();
		}
	}

	public void OnPress(bool isPressed)
	{
		if (isPressed && trigger == Trigger.OnPress)
		{
			OnActivate();
		}
	}
}
