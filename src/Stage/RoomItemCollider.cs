/*
 * Wraps a PolygonCollider2D that a room item uses only for point hit tests. Create adds the
 * collider with the given outline and leaves it disabled, and Update reapplies the outline, or
 * creates the collider if there is none yet. NagativeScale mirrors the outline by the object's x
 * scale. PointInCollider enables the collider just long enough to test one point.
 */
using UnityEngine;

namespace Stage
{
	public class RoomItemCollider
	{
		public PolygonCollider2D polygonCollider{ get; private set; }

		public RoomItemCollider()
		{

		}
		
		public void Create(GameObject obj, Vector2[] points)
		{
			polygonCollider = obj.AddComponent<PolygonCollider2D>();
			if(polygonCollider != null)
			{
				Vector3 localPos = obj.transform.localPosition;
				polygonCollider.sharedMaterial = null;
				// The offset is taken from the object's local position at call time, so moving the
				// object later does not move the outline until Update runs again.
				polygonCollider.offset = new Vector2(localPos.x, localPos.y);
				polygonCollider.points = points;
				polygonCollider.enabled = false;
			}
		}
		
		public void Update(GameObject obj, Vector2[] points)
		{
			if(polygonCollider != null)
			{
				Vector3 localPos = obj.transform.localPosition;
				polygonCollider.sharedMaterial = null;
				polygonCollider.offset = new Vector2(localPos.x, localPos.y);
				polygonCollider.points = points;
				polygonCollider.enabled = false;
			}
			else
			{
				Create(obj, points);
			}
		}

		public void NagativeScale(Vector2 offset, Vector2[] points)
		{
			if(polygonCollider != null)
			{
				Vector3 scale = polygonCollider.transform.localScale;
				// Only x is multiplied by the x scale. With scale.x = -1, offset (5, 2) becomes
				// (-5, 2) and point (3, 1) becomes (-3, 1). New points are built from the given
				// data, not from the current polygon, so repeated calls do not compound.
				polygonCollider.offset = new Vector2(offset.x * scale.x, offset.y);

				Vector2[] newPoints = new Vector2[points.Length];
				for(int i = 0;i < points.Length;i ++)
				{
					newPoints[i] = new Vector2(points[i].x * scale.x, points[i].y);
				}

				polygonCollider.points = newPoints;
			}
		}

		public bool PointInCollider(Vector2 pt)
		{
			bool retval = false;

			if(polygonCollider != null)
			{
				// The collider is kept disabled between tests, so it is switched on only for
				// OverlapPoint and off again right after. This leaves it disabled whatever
				// PolygonColiiderActivate set before.
				polygonCollider.enabled = true;

				retval = polygonCollider.OverlapPoint(pt);

				polygonCollider.enabled = false;
			}
			return retval;
		}

		public void PolygonColiiderActivate(bool bSwitch)
		{
			if(polygonCollider != null)
			{
				polygonCollider.enabled = bSwitch;
			}
		}
	}
}
