/*
 * Shows the medal panel: it sets the title whenever the panel is enabled and writes the gold,
 * silver and bronze counts into their labels, showing -1 as "--" for an unknown count.
 */
using UnityEngine;


public class MyMedalView : MonoBehaviour
{
	[SerializeField]
	private UILabel  titleLbl ;
	[SerializeField]
	private UILabel  goldAmountLbl ;
	[SerializeField]
	private UILabel  sliverAmountLbl ;
	[SerializeField]
	private UILabel  bronzeAmountLbl ;

	void OnEnable(){
		titleLbl.text = "Medal";
	}

	public void UpdateUI(int gold, int sliver, int bronze){
		if(gold == -1){
			goldAmountLbl.text = "--";
		}else{
			goldAmountLbl.text = gold.ToString();
		}
		
		if(sliver == -1){
			sliverAmountLbl.text = "--";
		}else{  
			sliverAmountLbl.text = sliver.ToString();
		}
		
		if(bronze == -1){
			bronzeAmountLbl.text = "--";
		}else{
			bronzeAmountLbl.text = bronze.ToString();
		}

	}	
}
