using UnityEngine;

/// <summary>
/// A button acting on the OnClick message NGUI sends to the tapped GameObject.
/// </summary>
public abstract class UIBasicButton : MonoBehaviour
{
	public enum Trigger
	{
		OnClick
	}

	public Trigger trigger = Trigger.OnClick;

	protected abstract void OnActivate();

	public void OnClick()
	{
		OnActivate();
	}
}
