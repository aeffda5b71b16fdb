/*
 * Holds a row index that other code sets and reads back.
 */
using UnityEngine;

namespace Stage{
public class TableMemberIconRow : MonoBehaviour {

	private int _index;
	public int index
	{
		get{return _index;}
		set{_index = value;}
	}

	
}
}
