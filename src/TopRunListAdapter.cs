/*
 * Serialises a list of PlayerInfo to one string and back: each entry's comma-joined ToString text
 * is joined with semicolons, and PopulateFromString splits on semicolons into fresh PlayerInfo
 * objects. An empty or null list writes an empty string, and empty input reads back as an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class TopRunListAdapter : ArrayAdapter<PlayerInfo> {
    public TopRunListAdapter(List<PlayerInfo> list) : base(list) {
    }

	public override string ToString(){
		if (_dataList == null || _dataList.Count < 1) {
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder (); 
		for (int i = 0; i < _dataList.Count-1; i++) {
			sb.Append (_dataList [i].ToString ()).Append (";");
		}
		sb.Append (_dataList [_dataList.Count - 1].ToString ());
		return sb.ToString ();
	}

	public void PopulateFromString(string json){
		_dataList = new List<PlayerInfo>();
		if (string.IsNullOrEmpty (json)) {
			return;
		}
		string[] array = json.Split( new char[] {';'});
		if (array == null || array.Length <= 0) {
			return;
		}
		for (int i = 0; i < array.Length; i++) {
            PlayerInfo p = new PlayerInfo();
			p.PopulateFromString (array [i]);
			_dataList.Add (p);
		}
	}
}
