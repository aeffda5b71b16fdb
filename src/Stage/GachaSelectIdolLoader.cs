/*
 * Loads, for each card id, two textures (the large card image and the petit image), batching them
 * through ResourcesManager. Callers Add card ids, and DownloadLoadObject then collects every
 * bundle name, downloads the group and loads it asynchronously. After that it has each entry load
 * its texture, which moves it from None through LoadAssetEnd to Enable, and finally invokes
 * endCallback with the list it was given. GetData returns the entries, and UnLoad, which OnDestroy
 * also calls, releases every bundle and forgets all cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class GachaSelectIdolLoader : MonoBehaviour
	{
		public class IdolData
		{
			public enum Type
			{
				Card,
				SpineCard,
				Max,
			}

			private int _cardId;
			/// <summary>
			/// The loops below index this dictionary with every Type below Max, so each of those
			/// types must be added in the constructor, or the indexer throws KeyNotFoundException.
			/// </summary>
			private Dictionary<IdolData.Type, IdolData.Data> _datas = new Dictionary<IdolData.Type, IdolData.Data>(2);

			public IdolData( int cardId )
			{
				_cardId = cardId;

				// The card id fills each pattern padded to six digits; for example, card 123 gives
				// "card_000123_l.unity3d" and "Card/000123/card/card_000123_l".
				Add( IdolData.Type.Card, "card_{0:000000}_l.unity3d", "Card/{0:000000}/card/card_{0:000000}_l" );
				Add( IdolData.Type.SpineCard, "card_petit_{0:000000}.unity3d", "Card/{0:000000}/petit/petit_{0:000000}" );
			}

			public void Unload()
			{
				for( int i = 0; i < (int)IdolData.Type.Max; ++i )
				{
					// Each entry drops its texture, releases its bundle and goes back to None, so
					// a later load starts over.
					_datas[(IdolData.Type)i].Unload();
				}
			}

			public void DownloadAndLoadObjectGetName( List<string> fileList )
			{
				for( int i = 0; i < (int)IdolData.Type.Max; ++i )
				{
					_datas[(IdolData.Type)i].DownloadAndLoadObjectGetName( fileList );
				}
			}

			public void LoadObject()
			{
				for( int i = 0; i < (int)IdolData.Type.Max; ++i )
				{
					// SetLoadAssetEnd only advances an entry that is still None, so an entry
					// already in Enable stays as it is and its LoadObject returns early.
					_datas[(IdolData.Type)i].SetLoadAssetEnd();
					_datas[(IdolData.Type)i].LoadObject();
				}
			}

			public IdolData.Data GetData( IdolData.Type type )
			{
				return _datas[type];
			}

			public bool IsLoadEndAll()
			{
				for( int i = 0; i < (int)IdolData.Type.Max; ++i )
				{
					// Returns true only once every type has reached Enable.
					if( _datas[(IdolData.Type)i].state != IdolData.Data.State.Enable )
					{
						return false;
					}
				}
				return true;
			}

			private void Add( IdolData.Type type, string formatNameAssetBundle, string formatNameLoad )
			{
				_datas.Add( type, new IdolData.Data( string.Format( formatNameAssetBundle, _cardId ), string.Format( formatNameLoad, _cardId ) ) );
			}

			public class Data
			{
				public enum State
				{
					None,
					DownloadStart,
					DownloadEnd,
					LoadAssetStart,
					LoadAssetEnd,
					LoadObjectStart,
					LoadObjectEnd,
					Enable,
				}

				private State _state;
				private string _nameAssetBundle;
				private string _nameLoad;
				private Texture2D _texture;

				public Data( string nameAssetBundle, string nameLoad )
				{
					_state = State.None;
					_nameAssetBundle = nameAssetBundle;
					_nameLoad = nameLoad;
				}

				public string nameAssetBundle
				{
					get { return this._nameAssetBundle; }
					private set { this._nameAssetBundle = value; }
				}
				public string nameLoad
				{
					get { return this._nameLoad; }
					private set { this._nameLoad = value; }
				}
				public Texture2D texture
				{
					get { return this._texture; }
					private set { this._texture = value; }
				}
				public State state
				{
					get { return this._state; }
					private set { this._state = value; }
				}

				public void ChangeData()
				{
					if( this._state != State.None )
					{
						return;
					}
				}

				public void Unload()
				{
					this.texture = null;
					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset( this._nameAssetBundle );
					this._state = State.None;
				}

				public void DownloadAndLoadObjectGetName( List<string> fileList )
				{
					// Appends without checking for duplicates, so each card contributes exactly
					// two names.
					fileList.Add( this.nameAssetBundle );
				}

				public void SetLoadAssetEnd()
				{
					if( this._state != State.None )
					{
						return;
					}
					this._state = State.LoadAssetEnd;
				}
				public void LoadObject()
				{
					// Only an entry that the group load marked LoadAssetEnd and that has no
					// texture yet loads from its path and becomes Enable.
					if( this._state != State.LoadAssetEnd )
					{
						return;
					}
					if( this.texture != null )
					{
						return;
					}
					this.texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( this.nameLoad, true, false );
					this._state = State.Enable;
				}
			}
		}

		private Dictionary<int, GachaSelectIdolLoader.IdolData> _idolDatas = new Dictionary<int, GachaSelectIdolLoader.IdolData>();
		/// <summary>
		/// One list is reused by every DownloadLoadObject call and cleared at its start, and the
		/// pending callbacks read this same instance.
		/// </summary>
		private List<string> _assetLoadList = new List<string>();

		private void OnDestroy()
		{
			UnLoad();
		}

		public void UnLoad()
		{
			Dictionary<int, GachaSelectIdolLoader.IdolData>.ValueCollection values = this._idolDatas.Values;
			// The values are copied into an array before each entry is unloaded; the dictionary is
			// cleared afterwards.
			GachaSelectIdolLoader.IdolData[] idols = new GachaSelectIdolLoader.IdolData[values.Count];
			values.CopyTo( idols, 0 );
			for( int i = 0; i < idols.Length; ++i )
			{
				idols[i].Unload();
			}
			this._idolDatas.Clear();
		}

		public void Add( int cardId )
		{
			// A repeated card id is ignored, so each card keeps a single IdolData.
			if( this._idolDatas.ContainsKey( cardId ) )
			{
				return;
			}
			GachaSelectIdolLoader.IdolData item = new GachaSelectIdolLoader.IdolData( cardId );
			this._idolDatas.Add( cardId, item );
		}

		public void DownloadLoadObject( Action<List<MasterGachaAvailable.GachaAvailable>> endCallback, List<MasterGachaAvailable.GachaAvailable> listAvailableRecommend)
		{
			Dictionary<int, GachaSelectIdolLoader.IdolData>.ValueCollection values = this._idolDatas.Values;
			// The snapshot is captured by the callbacks, so cards added after this call are not
			// loaded by it.
			GachaSelectIdolLoader.IdolData[] idols = new GachaSelectIdolLoader.IdolData[values.Count];
			values.CopyTo( idols, 0 );
			List<string> fileList = this._assetLoadList;
			fileList.Clear();
			for( int i = 0; i < idols.Length; ++i )
			{
				idols[i].DownloadAndLoadObjectGetName( fileList );
			}

			// Download finishes, then the group load runs, then every captured entry loads its
			// texture, and only then is endCallback invoked.
			StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup( fileList, delegate () {
				StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetGroupAsync( fileList, delegate () {
					for( int i = 0; i < idols.Length; ++i )
					{
						idols[i].LoadObject();
					}
					if( endCallback != null )
					{
						endCallback(listAvailableRecommend);
					}
				}, true, false ) );
			}, true, false ) );
		}

		public GachaSelectIdolLoader.IdolData GetData( int cardId )
		{
			// An unknown id yields null here, while the two-argument overload indexes directly and
			// throws KeyNotFoundException instead.
			if( !this._idolDatas.ContainsKey( cardId ) )
			{
				return null;
			}
			return this._idolDatas[cardId];
		}

		public GachaSelectIdolLoader.IdolData.Data GetData( int cardId, GachaSelectIdolLoader.IdolData.Type type )
		{
			return this._idolDatas[cardId].GetData( type );
		}
	}
}
