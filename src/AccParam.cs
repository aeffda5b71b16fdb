/*
 * Unity asset holding one serialized string, _attachmentNode, which defaults to empty.
 */
using UnityEngine;

public class AccParam : ScriptableObject
{
	[SerializeField]
	public string _attachmentNode = string.Empty;
}
