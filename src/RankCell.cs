/*
 * Base row type whose SetData and UpdateUI do nothing until a subclass overrides them.
 */
using UnityEngine;

public class RankCell : MonoBehaviour 
{
	public virtual void SetData(PlayerInfo run){
		
	}
	public virtual void UpdateUI(){

	}
}
