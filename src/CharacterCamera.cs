using UnityEngine;

/// <summary>
/// The game camera. While enabled it follows the runner at Running.cameraOffset; the menu
/// disables it and places it itself.
/// </summary>
public class CharacterCamera : MonoBehaviour
{
	static CharacterCamera instance;
	Camera cachedCamera;

	public static CharacterCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<CharacterCamera>();
			}
			return instance;
		}
	}

	public Camera Camera
	{
		get
		{
			if (cachedCamera == null)
			{
				cachedCamera = GetComponent<Camera>();
			}
			return cachedCamera;
		}
	}

	void LateUpdate()
	{
		transform.localPosition = Character.Instance.transform.position + Running.cameraOffset;
	}
}
