/*
 * Wraps a SpineAnimation that plays an effect chosen by ID. Init sets it up at depth 6600 and
 * hides the object. Callers then activate it and mark it used. Once the animation stops playing,
 * Update clears the use flag and hides the object again, so it can be reused.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	public class RoomEffect : MonoBehaviour
	{
		public enum eFlagType
		{
			Use,
			Max,
		}
		private SpineAnimation _spineAnimation;
		private BitArray _flag = new BitArray( (int)eFlagType.Max );

		//==============================
		// <getter / setter>
		//==============================
		public SpineAnimation spineAnimation { get { return _spineAnimation; } }
		// </getter / setter>
		//==============================
		// <MONOBEHAVIOUR>
		//==============================
		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			// Init must have run before this, because _spineAnimation is only assigned there.
			// Unity does not call Update while the object is inactive, as it is right after Init.
			if( _spineAnimation.isPlayAnime == false ){
				this._flag.Set( (int)eFlagType.Use, false );
				this.gameObject.SetActive( false );
			}
		}
		// </MONOBEHAVIOUR>

		//==============================
		// <PUBLIC>
		//==============================
		public void Init( int EffectID )
		{
			this._spineAnimation = this.gameObject.GetComponent<SpineAnimation>();
			this._spineAnimation.Init( null );
			this._spineAnimation.ChangeSpriteEffect( EffectID );
			this._spineAnimation.SetDepth( 6600 );
			this.gameObject.SetActive( false );
		}

		/// <summary>
		/// The default matches the depth Init sets.
		/// </summary>
		public void SetDepth( int depth = 6600)
		{
			this._spineAnimation.SetDepth( depth );
		}
		public void UseOn() { this._flag.Set( (int)eFlagType.Use, true ); }
		public void UseOff() { this._flag.Set( (int)eFlagType.Use, false ); }
		public bool IsUse() { return this._flag.Get( (int)eFlagType.Use ); }
		// </PUBLIC>
	}
}
