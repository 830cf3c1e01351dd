using UnityEngine;

/// <summary>
/// The runner's visible model: its animations and the blob shadow under it.
/// </summary>
public class CharacterModel : MonoBehaviour
{
	public Renderer meshBlobShadow;
	public Animation characterAnimation;
}
