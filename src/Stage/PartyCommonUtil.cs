using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Helpers shared by the party screens.
	/// </summary>
	public static class PartyCommonUtil
	{
		/// <summary>
		/// How a plate is sliding, as in EventUnitEditTeam: out of view to one side, or in from
		/// one side. NONE and Stop are other names of Plate_Non, the plate at rest.
		/// </summary>
		public enum ePlateMoveStatus
		{
			Plate_Non = 0,
			Plate_Right_Out,
			Plate_Left_Out,
			Plate_Right_In,
			Plate_Left_In,

			NONE = Plate_Non,
			Stop = Plate_Non,
		}

		/// <summary>
		/// A slide takes one step a frame for six frames, as the unit plates do.
		/// </summary>
		private static readonly int[] _moveList = new int[] { 40, 80, 120, 160, 200, 240 };
		private static readonly float[] _opacityList = new float[] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f, 1.0f };

		/// <summary>
		/// Places a sliding plate for the given frame (0 to 5) of its slide: an Out slide moves
		/// away from basePositionX and fades out, an In slide comes back to it from the other end
		/// and fades in. The fade applies when the plate is a widget.
		/// </summary>
		public static void MovePlateObject(ePlateMoveStatus moveStatus, int frameCount, float basePositionX, GameObject plateObject)
		{
			int diffX = 0;
			float opacity = 1f;
			switch (moveStatus)
			{
				case ePlateMoveStatus.Plate_Right_Out:
					diffX = _moveList[frameCount];
					opacity = 1f - _opacityList[frameCount];
					break;
				case ePlateMoveStatus.Plate_Left_Out:
					diffX = -_moveList[frameCount];
					opacity = 1f - _opacityList[frameCount];
					break;
				case ePlateMoveStatus.Plate_Right_In:
					diffX = _moveList[_moveList.Length - 1] - _moveList[frameCount];
					opacity = _opacityList[frameCount];
					break;
				case ePlateMoveStatus.Plate_Left_In:
					diffX = -(_moveList[_moveList.Length - 1] - _moveList[frameCount]);
					opacity = _opacityList[frameCount];
					break;
				default:
					return;
			}

			Vector3 position = plateObject.transform.localPosition;
			position.x = basePositionX + diffX;
			plateObject.transform.localPosition = position;

			UIWidget widget = plateObject.GetComponent<UIWidget>();
			if (widget != null)
			{
				Color color = widget.color;
				color.a = opacity;
				widget.color = color;
			}
		}
	}
}
