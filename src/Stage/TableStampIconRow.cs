/*
 * Stores the row index that StampList.SetPlateData assigns to each plate.
 */
namespace Stage
{
using UnityEngine;

public class TableStampIconRow : MonoBehaviour {
	private int _index;

	public int index {
		get {
			return this._index;
		}

		set {
			this._index = value;
		}
	}
}
}
