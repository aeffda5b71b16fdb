/*
 * Exposes a serialized UILabel through a read-only text property.
 */
using UnityEngine;

namespace Stage{
public class DebugText : MonoBehaviour {
	[SerializeField]				UILabel		_text;

	public 	UILabel 	text{
		get{return _text;}
	}
}
}
