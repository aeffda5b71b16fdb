/*
 * Holds the default texture object and switches its BoxCollider on or off, doing nothing when that
 * object has no BoxCollider.
 */
using UnityEngine;

namespace Stage
{
	public class MemberDefaultObject : MonoBehaviour {

		[SerializeField] private GameObject _defaultTexture;

		public GameObject GetDefaultTexture()
		{
			return _defaultTexture;
		}

		public void SetColliderEnable(bool enabled)
		{
			BoxCollider boxCollider = _defaultTexture.gameObject.GetComponent<BoxCollider>();
			if(boxCollider != null)
			{
				boxCollider.enabled = enabled;
			}

		}
	}
}
