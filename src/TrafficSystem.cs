using UnityEngine;

/// <summary>The traffic of the menu scene: shown in the menu, hidden during a run.</summary>
public class TrafficSystem : MonoBehaviour
{
	static TrafficSystem instance;

	public static TrafficSystem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<TrafficSystem>();
			}
			return instance;
		}
	}

	public void SetActive()
	{
		gameObject.SetActive(true);
	}

	public void SetDisactive()
	{
		gameObject.SetActive(false);
	}
}
