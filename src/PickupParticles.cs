using UnityEngine;

/// <summary>The runner's pickup effects; CoinEFX sits at coinEfxOffset from him in a run.</summary>
public class PickupParticles : MonoBehaviour
{
	public static Vector3 coinEfxOffset = new Vector3(0f, 6f, 2f);

	public GameObject CoinEFX;
}
