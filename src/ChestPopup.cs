/*
 * Plays the chest-opening reveal and grants the chest's rewards. Show starts InitCleanObject,
 * which spawns the chest model for the opened chest type, rolls and credits each prize entry, and
 * spawns a hidden label and a zero-scale model for each entry. It then times the chest's "down"
 * and "up" clips, drops the chest, and flies the rewards out. After that it places the labels
 * under the rewards and adds a tap prompt. TapToEnd runs Clear, which removes the models and
 * labels and closes the popup; labelHolder and currentChest are the state shared between these
 * steps.
 */
using UnityEngine;
using System.Collections;

public class ChestPopup : UIBaseScreen
{	
	[SerializeField]
	private Collider skipCollider;
	[SerializeField]
	private GameObject goldChest;
	[SerializeField]
	private GameObject sliverChest;
	[SerializeField]
	private GameObject copperChest;

	[SerializeField]
	private GameObject coin;
	[SerializeField]
	private GameObject key;
	[SerializeField]
	private GameObject scoreboost;
	[SerializeField]
	private GameObject startprint;
	[SerializeField]
	private GameObject fragment;
	[SerializeField]
	private GameObject cm;
	[SerializeField]
	private GameObject ds;
	[SerializeField]
	private GameObject dc;
	[SerializeField]
	private GameObject fp;

	[SerializeField]
	private GameObject Lable;
	[SerializeField]
	private GameObject tapToEnd;

	private GameObject labelHolder;

	private bool isPlaying;

	private Transform currentChest;

	private IEnumerator PlayIdleAnimation ()
	{
		isPlaying = true;
		float yAdd = 0;
		Vector3 pos = currentChest.localPosition;
		while (isPlaying)
		{
			yAdd = Mathf.Sin (Time.time * Mathf.PI);		
			currentChest.localPosition = new Vector3(pos.x, pos.y + yAdd * 10f, pos.z);

			yield return null;

		}
		
		isPlaying = false;
	}

	/// <summary>
	/// Eases the chest down over about one second. The offset is cos(factor·π) − 1, which runs from
	/// 0 to −2, so the chest ends about 200 units below where it started.
	/// </summary>
	private IEnumerator MoveGameObjct()
	{
		float factor = 0f;
		Vector3 pos = currentChest.localPosition;

		float y = 0;
		while (factor < 1f)
		{
			factor += Time.deltaTime;
			y = Mathf.Cos (factor * Mathf.PI) - 1;
			currentChest.localPosition = new Vector3(pos.x, pos.y + y * 100f, pos.z);

			yield return null;
		}		
	}

	/// <summary>
	/// Runs for about two seconds, because factor grows by deltaTime/2. Scale grows linearly from 0
	/// to 5. Position follows a sine ease: at factor 0 the offset is 0, at 0.5 it is half, and at 1
	/// it is the full xAdd and yAdd. The model spins between 680 and 760 degrees on the y axis,
	/// roughly two turns.
	/// </summary>
	private IEnumerator MoveAndScale(Transform trans, float xAdd, float yAdd)
	{
		float factor = 0f;
		Vector3 pos = trans.localPosition;
		Vector3 scale = trans.localScale;
		float delta = 0;

		float angle = Random.Range (680, 760);

		while (factor < 1f)
		{
			factor += Time.deltaTime / 2;
			delta = Mathf.Sin ((factor - 0.5f) * Mathf.PI) * 0.5f + 0.5f;
			trans.localScale = 5f * Vector3.one * factor;
			trans.localPosition = new Vector3(pos.x + delta * xAdd, pos.y + delta * yAdd, pos.z);
			trans.localEulerAngles = new Vector3(0, angle * factor, 0);
			yield return null;
		}		
	}

	public override void Show ()
	{
		base.Show();

		StartCoroutine (InitCleanObject());
	}

	/// <summary>
	/// Maps the static chest type to its prefab. Any type other than these three returns null.
	/// </summary>
	private GameObject GetChestPrefab()
	{
		if(ChestScreenManager.chestTypeOfOpened == Chest.Type.Sliver)
		{
			return sliverChest;
		}
		if(ChestScreenManager.chestTypeOfOpened == Chest.Type.Gold)
		{
			return goldChest;
		}
		if(ChestScreenManager.chestTypeOfOpened == Chest.Type.Copper)
		{
			return copperChest;
		}
		
		return null;
	}

	private IEnumerator InitCleanObject()
	{
		// Kept off until the reveal finishes and turned back on near the end, so the skip collider
		// cannot dismiss the popup mid-animation.
		skipCollider.enabled = false;

		currentChest = NGUITools.AddChild (UIModelController.Instance.CelebrationPopupAnchor, GetChestPrefab ()).transform;
		currentChest.localScale = Vector3.one;

		Utility.SetLayerRecursively (currentChest, UIModelController.Instance.CelebrationPopupAnchor.layer);

		// Rewards are credited to GameDataInfo inside the loop below, before any animation plays.
		Chest.PrizeEntry prize = ChestScreenManager.OpenChest ();

		Transform[] rewards = new Transform[prize.entries.Length];

		// rewardPrefab keeps its last value when a powerup or token subtype matches no branch, so
		// that entry reuses the previous reward's model.
		GameObject rewardPrefab = coin;
		UILabel[] lbls = new UILabel[prize.entries.Length];

		
		labelHolder = new GameObject ();
		labelHolder.transform.parent = UIScreenController.Instance.CameraOverlay2d.transform;
		labelHolder.transform.localScale = Vector3.one;
		// The kinematic Rigidbody stops physics from moving the label root. The UIPanel gives NGUI
		// a panel to draw the labels in.
		labelHolder.AddComponent<Rigidbody> ().isKinematic = true;
		labelHolder.AddComponent<UIPanel> ();


		for (int i = 0; i < prize.entries.Length; i++) 
		{
			UILabel lbl = NGUITools.AddChild (labelHolder, Lable).GetComponent<UILabel>();
			// Random.Range with ints excludes the max, so the +1 makes max inclusive. For example,
			// min 2 and max 5 yields 2 to 5.
			int iNum = Random.Range (prize.entries [i].min, prize.entries [i].max + 1);
			lbl.text = "X " + iNum;
			lbl.enabled = false;
			lbls [i] = lbl;

			switch (prize.entries [i].itemType) 
			{
			case CelebrationRewardType.coins:
				rewardPrefab = coin;
				GameDataInfo.Instance.amountOfCoins += iNum;
				break;
				
			case CelebrationRewardType.keys:
				rewardPrefab = key;
				GameDataInfo.Instance.amountOfKeys += iNum;
				break;
				
			case CelebrationRewardType.powerup:
				if (prize.entries [i].propType == PropType.scorebooster) 
				{
					rewardPrefab = scoreboost;
				}
				else if (prize.entries [i].propType == PropType.headsprint) 
				{
					rewardPrefab = startprint;
				}

                GameDataInfo.Instance.IncreaseUpgradeAmount(prize.entries [i].propType, iNum);
				break;
				
			case CelebrationRewardType.fragment:
				rewardPrefab = fragment;
				GameDataInfo.Instance.amountOfFragments += iNum;
				break;
			
			case CelebrationRewardType.AttributeToken:
				if(prize.entries [i].upgradeTokenType == AttributeType.CM)
				{
					rewardPrefab = cm;
				}
				else if(prize.entries [i].upgradeTokenType == AttributeType.DM)
				{
					rewardPrefab = ds;
				}
				else if(prize.entries [i].upgradeTokenType == AttributeType.DC)
				{
					rewardPrefab = dc;
				}
				else if(prize.entries [i].upgradeTokenType == AttributeType.FP)
				{
					rewardPrefab = fp;
				}
				
				GameDataInfo.Instance.IncreaseAttributeTokensAmount(prize.entries[i].upgradeTokenType, iNum);
				break;
			}

			rewards [i] = NGUITools.AddChild (UIModelController.Instance.CelebrationPopupAnchor, rewardPrefab).transform;
			Utility.SetLayerRecursively(rewards [i], UIModelController.Instance.CelebrationPopupAnchor.layer);
			// Rewards start at the anchor origin with zero scale, so they stay invisible until
			// MoveAndScale grows them.
			rewards [i].localPosition = Vector3.zero;
			rewards [i].localScale = Vector3.zero;
		}
		

        float time = 0;

        Animation anim = currentChest.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim.Play("down");
        }

		// Waits 80% of the "down" clip before cross-fading, so the lid starts rising before the
		// clip fully ends. A chest prefab with no Animation waits no time.
		time = anim != null ? anim["down"].length * 0.8f : 0;

		while (time > 0) 
		{
			time -= Time.deltaTime;
			yield return null;
		}

        if (anim != null)
        {
            anim.CrossFade("up", 0.2f);
        }

		// Waits 40% of the "up" clip, then drops the chest and launches the rewards.
		time = anim != null ? anim["up"].length * 0.4f : 0;
		while (time > 0) 
		{
			time -= Time.deltaTime;
			yield return null;
		}

		StartCoroutine (MoveGameObjct ());

		for (int i = 0; i < rewards.Length; i++) 
		{
			// Fans the rewards out from the centre. Entry 0 goes to (−0.25·width, 0.2·height),
			// entry 1 stays at (0, 0), and entry 2 goes to (0.25·width, 0.2·height). Further
			// entries keep stepping right by a quarter width. pixelSizeAdjustment converts these
			// pixels into the UI root's units.
			Vector3 pos = new Vector3((i - 1) * Screen.width * 0.25f, i == 1 ? 0 : Screen.height * 0.2f, 0);
			pos = UIScreenController.Instance.root.pixelSizeAdjustment * pos;
			StartCoroutine(MoveAndScale(rewards[i], pos.x, pos.y));
		}

		// Two seconds matches the length of MoveAndScale, so the labels appear only once the
		// rewards have settled.
		time = 2f;
		while (time > 0) 
		{
			time -= Time.deltaTime;
			yield return null;
		}

		for (int i = 0; i < lbls.Length; i++) 
		{
			lbls[i].enabled = true;

			Vector3 pos = UIScreenController.Instance.Camera3D.WorldToScreenPoint (rewards [i].position);
			// Shifts the screen point so the origin is the screen centre, then scales it to UI
			// units. The label sits 50 units below its reward.
			pos = new Vector3(pos.x - Screen.width / 2, pos.y - Screen.height / 2, 0);
			pos *= UIScreenController.Instance.root.pixelSizeAdjustment;
			lbls[i].transform.localPosition = pos + Vector3.down * 50f;
		}
		
		skipCollider.enabled = true;

		Transform tap = NGUITools.AddChild (labelHolder, tapToEnd).transform;
		tap.GetComponentInChildren<UILabel> ().text = "Tap To Continue";
		tap.localPosition = Vector3.down * 100f;

		// Re-layers labelHolder after the tap prompt is added, so every child ends up on the 2D
		// overlay camera's layer.
		Utility.SetLayerRecursively (labelHolder.transform, UIScreenController.Instance.CameraOverlay2d.gameObject .layer);		
	}

	void Clear()
	{
        UIModelController.Instance.ClearModels();

		// Destroying labelHolder also removes every reward label and the tap prompt, since they
		// are its children.
		Destroy (labelHolder);

		UIScreenController.Instance.ClosePopup (null);
	}

	public void TapToEnd()
	{
		Clear ();
	}
}
