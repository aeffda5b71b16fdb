/*
 * Plays a pop-up stamp animation with a short cooldown. Init instantiates the stamp animation
 * prefab under _stampObject, registers the end action that finishes the animation, and creates an
 * id-keyed texture cache; StartAnimation must come after it. Each start takes its texture from the
 * caller, the cache or a load through the master stamp path. It then plays the start motion and
 * sound and begins the cooldown. Update ends the cooldown once more than COOL_TIME seconds pass,
 * or the end action ends it earlier.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// スタンプアニメーション
	/// </summary>
	public class PartyStamp : MonoBehaviour 
	{
		private const float								COOL_TIME 					= 1.0f;
		
		private const string							STAMP_ANIME_OBJ_NAME		= "Anime/Event/Party/pf_fl_stampIcon_00";
		private const string							ANIME_START_NAME			= "start";
		private const string							ANIME_END_NAME				= "end";
		private const int								ANIME_STAMP_SORT_ORDER		= 10100;
		private const string							IMG_STAMP_IMAGE_NAME		= "OBJ_object0/MOT_fukidashi/OBJ_chara_00/MOT_chara1/PLN_object0";
		private const string							ACB_NAME					= "se_party";
		protected const string							SE_NAME						= "se_party_stamp_1";



		[SerializeField] private GameObject						_stampObject;

		/// <summary>
		/// Starts true so isFinishCool reads as ready before any stamp has played.
		/// </summary>
		private bool											_isFinishCool					= true;
		private bool											_isAnimation;
		private float											_animeTimer;			//アニメを再生し続けないようにクールタイムを設ける
		private Dictionary< int, Texture2D>						_textureList;			//スタンプIDでキャッシュしておく
		private MelvefenPlayer									_animePlayer;

		public bool isFinishCool
		{
			get { return _isFinishCool; }
		}

		public bool isAnimation
		{
			get { return _isAnimation; }
		}

		public float animeTimer
		{
			get { return _animeTimer; }
		}

		public void Init()
		{
			_isAnimation	= false;
			_isFinishCool	= true;
			_animeTimer		= 0.0f;
			// A fresh cache on every Init drops any textures cached earlier.
			_textureList	= new Dictionary< int, Texture2D>();
			GameObject anime 	= GameObject.Instantiate(
				SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( STAMP_ANIME_OBJ_NAME, true, false)) as GameObject;
			_animePlayer		= anime.GetComponent< MelvefenPlayer>();
			if( _animePlayer == null)
			{
				_animePlayer 	= anime.AddComponent< MelvefenPlayer>();
				// Only a player added here is set to not one-shot; a player already on the prefab
				// keeps its own setting.
				_animePlayer.isOneShot	= false;
			}

			_animePlayer.Init("MOT_root");
			_animePlayer.sortOffset	= ANIME_STAMP_SORT_ORDER;
			// The end action triggers FinishAnimation, which clears the animation flag and the
			// cooldown before the one-second timer would.
			_animePlayer.SetActionCallBack( ANIME_END_NAME, delegate()
			{
				FinishAnimation();
			}, MELVEFEN.Main.FlMotionActionTypes.Start);
			
     		GameObjectUtility.SetTransformParent( anime, _stampObject.transform);
			// Scale is reset after reparenting so the stamp shows at unit scale under the new
			// parent.
			anime.transform.localScale = Vector3.one;
		}

		private void Update()
		{
			if( _isFinishCool == true)
			{
				return;
			}

			// Counts real frame time. At about 0.016 seconds per frame it takes around 63 frames
			// to exceed 1.0, because the test is strictly greater.
			_animeTimer	+= Time.deltaTime;
			if( _animeTimer > COOL_TIME)
			{
				_isFinishCool = true;
			}
		}

		/// <summary>
		/// スタンプアニメーション　再生
		/// </summary>
		/// <param name="id"></param>
		/// <param name="texture"></param>
		public void StartAnimation( int id, Texture2D texture = null)
		{
			MasterStampData	stampData	= SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;

			if( texture == null)
			{
				// Textures passed in by the caller skip the cache and are not stored in it.
				if( _textureList.ContainsKey( id))
				{
					texture	= _textureList[ id];
				}
				else
				{
					string	path	= stampData.GetTexturePath( id);

					// If the id has no texture path, nothing plays and the current state is left
					// as it was.
					if( path == string.Empty)
					{
						return;
					}
					texture	= SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( path, true, false) as Texture2D;
					_textureList.Add( id, texture);
				}
			}

			// Starting again during a cooldown restarts the one-second wait from zero.
			_animeTimer				= 0.0f;
			_animePlayer.SetTexture( IMG_STAMP_IMAGE_NAME, texture, false, 0.0f, 0.0f);
			_animePlayer.Play( ANIME_START_NAME, null);
			SingletonMonoBehaviour< AudioManager>.instance.PlaySeFromName( ACB_NAME, SE_NAME, false);
			_isAnimation			= true;
			_isFinishCool			= false;
		}

		/// <summary>
		/// スタンプアニメーション　終了
		/// </summary>
		private void FinishAnimation()
		{
			_animeTimer				= 0.0f;
			_isAnimation	= false;
			_isFinishCool	= true;
		}
	}
}
