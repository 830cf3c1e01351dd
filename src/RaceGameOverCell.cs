/*
 * Fills one race result row: formats the time, sets the flag sprite, colours the name yellow for
 * the player's own row and blue otherwise, and places the model at this row's anchor.
 */
using UnityEngine;
using static Characters;

public class RaceGameOverCell : MonoBehaviour
{
	[SerializeField] Transform model;
	[SerializeField] UILabel score;
	[SerializeField] UISprite country;
	[SerializeField] UILabel playerName;

	public void Set(int score, string country, string name, int type, int themeId, bool mine = false)
	{
		// The score is in milliseconds, so 83456 shows as 01:23:456.
		this.score.text = string.Format("{0:00}:{1:00}:{2:000}", score / (60 * 1000), (score / 1000) % 60, score % 1000);
		this.country.spriteName = country + "@2x";
		if(mine) playerName.color = Color.yellow;
		else playerName.color = Color.blue;
		playerName.text = name; 
		UIModelController.Instance.ActivateRaceGameOverModel((CharacterType)type,themeId, model.position);
	}
}
