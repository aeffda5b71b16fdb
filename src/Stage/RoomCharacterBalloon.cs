/*
 * Drives a speech balloon shown over a room character. SetBalloonType swaps the frame sprite and
 * icons for an attribute balloon or a heart-gift balloon. SetText lays out the label to suit the
 * stored type. SetDepth orders the frame, label and enabled icons and places the balloon at the
 * position for that depth. A type set in the inspector is applied on Start; otherwise callers
 * should set the type before SetText, since SetText branches on it.
 */
using UnityEngine;

namespace Stage
{
    public class RoomCharacterBalloon : MonoBehaviour
    {
		[UnityEngine.SerializeField] private UISprite _balloon;
		[UnityEngine.SerializeField] private UILabel _label;
		[UnityEngine.SerializeField] private UISprite _icon;
		[UnityEngine.SerializeField] private UISprite _icon2;
		[UnityEngine.SerializeField] private eBalloonType _balloonType;

		private UISprite _uiSprite;

		private readonly Vector3 TEXT_POS_DEFAULT = new Vector3( 0.0f , 17.0f , 0.0f );
		private readonly Vector3 TEXT_POS_GIVE_PRESENT = new Vector3( 5.0f , 7.0f , 0.0f );
		private readonly Color TEXT_COLOR_DEFAULT = new Color( 0.1764706f , 0.1764706f , 0.1764706f );

		/// <summary>
		/// Only x ends up as the frame width. SetBallonDefSize replaces the height with the label
		/// height plus BALLOON_OFFSET.
		/// </summary>
		private readonly Vector3 FRAME_SPRITE_SIZE_DEFAULT = new Vector3( 192.0f , 43.0f , 0.0f );

		private readonly string CUTE_BALLOON_NAME = "frame_part_19";
		private readonly string COOL_BALLOON_NAME = "frame_part_20";
		private readonly string PASSION_BALLOON_NAME = "frame_part_21";
		private readonly string OTHER_BALLOON_NAME = "frame_part_22";
		private readonly string CP_BALLOON_NAME = "frame_part_33";

		private readonly string LOVE_BALOON_NAME = "frame_room_01";
		private readonly string LOVE_MAX_NAME = "text_card_101";

		/// <summary>
		/// Vertical padding around the label. For example, a 40-pixel label gives a 64-pixel frame.
		/// </summary>
		private readonly int BALLOON_OFFSET = 24;
		/// <summary>
		/// Number of characters per line before StageUtil.LineHeadWrap breaks the comment text.
		/// </summary>
		private readonly int CHARA_COMMENT_LINE_MAX_CHAR = 9;

		private Vector3 _addMovePos = Vector3.zero;

		public eBalloonType balloonType { get { return _balloonType; } }

        public enum eBalloonType
        {
            NONE ,
            CUTE ,
            COOL ,
            PASSION ,
            OTHER ,
            CP,
            GIVE_HEART,
        }

		void Awake()
		{
			_uiSprite = GetComponent<UISprite>();
		}

		// Use this for initialization
		void Start ()
		{
			if( _balloonType != eBalloonType.NONE )
			{
                // Passing null means a GIVE_HEART type chosen in the inspector shows the heart
                // frame without love icons.
                SetBalloonType( _balloonType, null );
			}
		}

		public void SetDepth( int depth )
		{
			// The label takes depth + 1, and each enabled icon takes the next value. For example,
			// depth 10 with both icons gives 11, 12 and 13, while a disabled first icon moves the
			// second to 12. The checks look at the component's enabled flag, not at whether its
			// GameObject is active.
			int offset = 1;
			_uiSprite.depth = depth;
			_label.depth = depth + offset++;
			if( _icon.enabled == true ) _icon.depth = depth + offset++;
			if( _icon2.enabled == true ) _icon2.depth = depth + offset++;

			// The move offset is added once, at the first depth update after it is set, so later
			// depth updates keep the balloon where it is.
			transform.localPosition = RoomUtil.DepthToPos( transform.localPosition + _addMovePos , depth );
			_addMovePos = Vector3.zero;
		}

		public void SetAddMovePos( Vector3 addMovePos )
		{
			_addMovePos = addMovePos;
		}

		public void SetBalloonType( eBalloonType type , object obj = null )
		{
			// Dropping any pending shift keeps a retyped balloon from jumping at its next depth
			// update.
			SetAddMovePos( Vector3.zero );
            switch (type)
			{
                case eBalloonType.CUTE:
					_balloon.spriteName = CUTE_BALLOON_NAME;
					SetBallonDefSize();
						_icon.gameObject.SetActive(false);
						_icon2.gameObject.SetActive(false);
					break;
				case eBalloonType.COOL:
					_balloon.spriteName = COOL_BALLOON_NAME;
					SetBallonDefSize();
						_icon.gameObject.SetActive(false);
						_icon2.gameObject.SetActive(false);
					break;
				case eBalloonType.PASSION:
					_balloon.spriteName = PASSION_BALLOON_NAME;
					SetBallonDefSize();
						_icon.gameObject.SetActive(false);
						_icon2.gameObject.SetActive(false);
					break;
				case eBalloonType.OTHER:
					_balloon.spriteName = OTHER_BALLOON_NAME;
					SetBallonDefSize();
						_icon.gameObject.SetActive(false);
						_icon2.gameObject.SetActive(false);
					break;
				case eBalloonType.CP:
					_balloon.spriteName = CP_BALLOON_NAME;
					SetBallonDefSize();
						_icon.gameObject.SetActive(false);
				        _icon2.gameObject.SetActive(false);
					break;
				case eBalloonType.GIVE_HEART:
					// The heart frame uses a Simple sprite at its native size instead of the
					// sliced default size. When obj is not a CardData, both icons keep whatever
					// state they had before.
					SetSnapAll( _balloon , LOVE_BALOON_NAME );
					WorkCardData.CardData data = obj as WorkCardData.CardData;
					if( data != null )
					{
						int love = ( int )data.love;
						int loveMax = ( int )data.GetLoveMax();

						LoveIcon li = _icon.GetComponent<LoveIcon>();
                        li.SetLoveSpriteIcon(love, loveMax);
						_icon.gameObject.SetActive(true);
						SetSnapAll(_icon);

						// The second icon marks a full bond. It shows when love reaches or passes
						// the maximum, for example 100 of 100.
						if( loveMax <= love )
						{
							_icon2.gameObject.SetActive(true);
							SetSnapAll( _icon2 , LOVE_MAX_NAME );
						}
						else
						{
							_icon2.gameObject.SetActive(false);
						}
					}
					break;

				default:
					_balloon.spriteName = OTHER_BALLOON_NAME;
					SetBallonDefSize();
						_icon.gameObject.SetActive(false);
						_icon2.gameObject.SetActive(false);
					break;
			}
			
			// Stored after the switch so that SetText picks the matching layout.
			_balloonType = type;
		}

		public void SetText( string text )
		{
			switch( _balloonType )
			{
				case eBalloonType.GIVE_HEART:
					// Heart-gift text is neither wrapped nor used to resize the frame.
					_label.gameObject.transform.localPosition = TEXT_POS_GIVE_PRESENT;
					_label.text = text;
					_label.color = Color.white;
					break;
				default:
					_label.gameObject.transform.localPosition = TEXT_POS_DEFAULT;
					_label.color = TEXT_COLOR_DEFAULT;
					// The text is set before SetBallonDefSize because the frame height is taken
					// from the label's height.
					_label.text = StageUtil.LineHeadWrap( text , CHARA_COMMENT_LINE_MAX_CHAR );
					SetBallonDefSize();
					break;
			}
		}
		
		#region UISprite リサイズ処理
		private void SetSnapAll( UISprite sprite , string spriteName )
		{
			sprite.spriteName = spriteName;
			SetSnapAll( sprite );
		}
		
		private void SetSnapAll( UISprite sprite )
		{
			// This always switches the frame to Simple, even when the sprite being resized is an
			// icon.
			_balloon.type = UIBasicSprite.Type.Simple;
			ResourcesManager.ResizeUISprite( sprite );
		}
		
		private void SetBallonDefSize()
		{
			// Sliced lets the frame stretch to 192 wide and to the label height plus 24 tall
			// without distorting its border.
			_balloon.type = UIBasicSprite.Type.Sliced;
			_balloon.width = ( int )FRAME_SPRITE_SIZE_DEFAULT.x;
			_balloon.height = ( int )FRAME_SPRITE_SIZE_DEFAULT.y;
			_balloon.SetDimensions( _balloon.width , _label.height + BALLOON_OFFSET );
		}
		#endregion
    }
}
