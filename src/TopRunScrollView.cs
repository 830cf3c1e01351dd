/*
 * Fills a leaderboard table from GameDataInfo.Instance.PendingTopRun: the first entry goes into a
 * my-rank cell under myRankParent, later entries into TopRunCell rows in the table, with up to
 * three tip cells inserted as separators. Created GameObjects are cached and reactivated on later
 * fills, and a countdown label is refreshed once a second while the view is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopRunScrollView : MonoBehaviour
{

	[SerializeField] private UILabel titleLbl;
	[SerializeField] private GameObject myRankPrefab;
	[SerializeField] private GameObject rankTipPrefab;
	[SerializeField] private GameObject rankcellPrefab;
	[SerializeField] private GameObject myRankParent;
	[SerializeField] private UITable table;

	[SerializeField] private UILabel timeLbl;
	[SerializeField] private GameObject timeLeft;
	private TopRunListAdapter topList;

	private List<RankCell> _cacheCells;
	private GameObject _cacheMyRankGo;
	/// <summary>
	/// Indexed by list position minus one, so entries after the first use slots 0 to 19.
	/// </summary>
	private GameObject[] _cacheRankCell = new GameObject[20];
	private GameObject[] _cacheRankTipGo = new GameObject[3];

	void OnEnable(){
		titleLbl.text = "HIGH SCORE";
		// The timer restarts only after FillTable has loaded a list; a zero delay refreshes the
		// label at once.
		if (topList != null) {
			timeLeft.SetActive (true);
			CancelInvoke ("UpdateTimeLabel");
			InvokeRepeating ("UpdateTimeLabel", 0f, 1f);
		}
	}

	void OnDisable(){
		timeLeft.SetActive (false);
		CancelInvoke ("UpdateTimeLabel");
	}

	public void FillTable ()
	{
		topList = GameDataInfo.Instance.PendingTopRun;
		int totalCount = topList != null ? topList.GetCount () : 0;
		// Empty or missing list: a new my-rank cell shows null data and the countdown reads a
		// fixed placeholder.
		if (topList == null || totalCount <= 0) {
			_cacheCells = new List<RankCell>(1);
			_cacheCells.Add (this.InstantCell<MyRankCell> (myRankPrefab , myRankParent));
			_cacheCells [0].SetData (null);
			CancelInvoke ("UpdateTimeLabel");
			timeLbl.text = "--:--:-- LEFT";
			return;
		}
		timeLeft.SetActive (true);
		timeLbl.text = DateManager.TopRunRemainTimeToString ();
		CancelInvoke ("UpdateTimeLabel");
		InvokeRepeating ("UpdateTimeLabel", 1f, 1f);
		// Room for one tip cell per threshold passed; e.g. 12 entries give capacity 15.
		if (topList.GetCount () > 1) {
			totalCount++;
		}
		if (topList.GetCount () > 4) {
			totalCount++;
		}
		if (topList.GetCount () > 11) {
			totalCount++;
		}
		_cacheCells = new List<RankCell>(totalCount);
		PlayerInfo data = null;
		int dataIndex = 0;
		int cellIndex = 0;
		data = topList.GetItem (dataIndex);
		if (_cacheMyRankGo != null) {
			_cacheMyRankGo.SetActive (true);
			_cacheCells.Add (_cacheMyRankGo.GetComponent<MyRankCell>());
		} else {
			RankCell cell = this.InstantCell<MyRankCell> (myRankPrefab , myRankParent);
			_cacheCells.Add (cell);
			_cacheMyRankGo = cell.gameObject;
		}
		_cacheCells[cellIndex].SetData (data);
		dataIndex++;
		cellIndex++;
		while (topList.GetCount() > dataIndex) {
			data = topList.GetItem (dataIndex);
			if (_cacheRankCell [dataIndex - 1] != null) {
				_cacheRankCell [dataIndex - 1].SetActive (true);
				_cacheCells.Add (_cacheRankCell [dataIndex - 1].GetComponent<TopRunCell>());
			} else {
				RankCell cell = this.InstantCell<TopRunCell> (rankcellPrefab, table.gameObject);
				_cacheRankCell [dataIndex - 1] = cell.gameObject;
				_cacheCells.Add (cell);
			}
			_cacheCells [cellIndex].SetData (data);
			dataIndex++;
			cellIndex++;
		}
		// Tip cells go to table sibling indices 0, 4 and 12, which with the rows already there
		// places them before the 2nd, 5th and 12th entries; in _cacheCells they sit at 1, 5 and
		// 13, after the my-rank cell. Their rank of -1, -2 or -3 is set only on creation.
		if (topList.GetCount () > 1) {
			RankCell tip1 = null;
			if (_cacheRankTipGo [0] == null) {
				tip1 = this.InstantCell<TopRunTipCell> (rankTipPrefab, table.gameObject);
				_cacheRankTipGo [0] = tip1.gameObject;
				data = new PlayerInfo ();
				data.rank = -1;
				tip1.SetData (data);
				tip1.transform.SetSiblingIndex (0);
			} else {
				_cacheRankTipGo [0].SetActive (true);
				tip1 = _cacheRankTipGo [0].GetComponent<TopRunTipCell> ();
			}
			_cacheCells.Insert (1,tip1);
		}
		if (topList.GetCount () > 4) {
			RankCell tip2 = null;
			if (_cacheRankTipGo [1] == null) {
				tip2 = this.InstantCell<TopRunTipCell> (rankTipPrefab, table.gameObject);
				_cacheRankTipGo [1] = tip2.gameObject;
				data = new PlayerInfo ();
				data.rank = -2;
				tip2.SetData (data);
				tip2.transform.SetSiblingIndex (4);
			} else {
				_cacheRankTipGo [1].SetActive (true);
				tip2 = _cacheRankTipGo [1].GetComponent<TopRunTipCell> ();
			}
			_cacheCells.Insert (5,tip2);
		}
		if (topList.GetCount () > 11) {
			RankCell tip3 = null;
			if (_cacheRankTipGo [2] == null) {
				tip3 = this.InstantCell<TopRunTipCell> (rankTipPrefab, table.gameObject);
				_cacheRankTipGo [2] = tip3.gameObject;
				data = new PlayerInfo ();
				data.rank = -3;
				tip3.SetData (data);
				tip3.transform.SetSiblingIndex (12);
			} else {
				_cacheRankTipGo [2].SetActive (true);
				tip3 = _cacheRankTipGo [2].GetComponent<TopRunTipCell> ();
			}
			_cacheCells.Insert (13,tip3);
		}
		// Lets the UITable lay out the new sibling order.
		table.Reposition ();
	}

	private RankCell InstantCell<T> (GameObject prefab , GameObject parent) where T : RankCell
	{
		GameObject tempGo = GameObject.Instantiate (prefab);
		// Setting transform.parent keeps the world transform, so local position and scale are
		// reset to the parent's origin at unit scale.
		tempGo.transform.parent = parent.transform;
		tempGo.transform.localPosition = Vector3.zero;
		tempGo.transform.localScale = Vector3.one;
		return tempGo.GetComponent<T> ();
	}

	public void ClearTableList ()
	{
		if (_cacheCells == null || _cacheCells.Count < 1) {
			return;
		}
		// Destroys every listed cell, cached ones included; once destroyed, Unity objects compare
		// equal to null, so later FillTable cache checks create new cells.
		for (int i = _cacheCells.Count - 1; i >= 0; i--) {
			GameObject.Destroy (_cacheCells [i].gameObject);
		}
		_cacheCells.Clear ();
	}

	void UpdateTimeLabel(){
		timeLbl.text = DateManager.TopRunRemainTimeToString();
	}
}
