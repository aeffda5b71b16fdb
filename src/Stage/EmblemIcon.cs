/*
 * Shows one emblem image on this object's UITexture, with an optional rank label, taking the
 * picture from the emblem download manager. Init caches the UITexture once. ChangeEmblem works out
 * which id to draw, and SetEmblemIcon applies the texture and the label.
 */
using UnityEngine;

namespace Stage
{
	public class EmblemIcon : MonoBehaviour
	{
		[SerializeField]
		private EmblemDefine.IconSize _iconSize;

		[SerializeField]
		protected UILabel _rankLabel = null;

		private UITexture _emblemTexture = null;


		protected bool					_isInit = false;

		private int						_emblemId;
		public int emblemId
		{
			get
			{
				return _emblemId;
			}
		}

		/// <summary>
		/// Returns null when either argument is null.
		/// </summary>
		public static EmblemIcon AddChild(GameObject parent, GameObject prefab)
		{
			if (parent == null || prefab == null)
			{
				return null;
			}

			GameObject game_object = NGUITools.AddChild(parent, prefab);
			return game_object.GetComponent<EmblemIcon>();
		}

		void Awake()
		{
			Init();
		}

		public virtual void Init()
		{
			if( this._isInit ){
				return;
			}

			this._emblemTexture = this.GetComponent<UITexture>();

			this._isInit = true;
		}

		/// <summary>
		/// Order matters: an id missing from master data becomes the prepare id, and a holiday
		/// emblem loses its rank. Last, an unusable emblem is drawn as the unknown id whatever the
		/// earlier steps chose.
		/// </summary>
		public void ChangeEmblem(int emblem_id, bool is_usable, bool is_replace = true, int rank = 0)
		{
			// rankがあってカテゴリがホリデーの場合は、rankをクリアする
			MasterEmblem master = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
			MasterEmblem.Emblem emblem = master.Get(emblem_id);
			if (emblem == null)
			{
				emblem_id = (int)EmblemDefine.Prepare.Emblem_Id;
			}
			else if (emblem.category == MasterDataDefineLabel.EmblemCategory.HOLIDAY && rank > 0)
			{
				rank = 0;
			}
			if (!is_usable)
			{
				// 未所持の場合はデフォルトに
				emblem_id = EmblemDefine.UNKNOWN_EMBLEM_ID;
			}

			SetEmblemIcon(emblem_id, is_replace, rank);
		}

		private void SetEmblemIcon(int emblem_id, bool is_replace = true, int rank = 0)
		{
			if (this._emblemTexture == null || SingletonMonoBehaviour<EmblemDownloadManager>.IsInstanceEmpty())
			{
				return;
			}

			this._rankLabel.gameObject.SetActive(false);

			Texture2D texture = SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTexture(emblem_id, _iconSize);
			// The prepare texture stands in for a missing one only when is_replace is true, and
			// then no rank is shown.
			if (texture == null && is_replace)
			{
				texture = SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTexture((int)EmblemDefine.Prepare.Emblem_Id, _iconSize);
			}
			else if (rank > 0)
			{
				this._rankLabel.gameObject.SetActive(true);
				this._rankLabel.text = rank.ToString();
			}

			this._emblemTexture.mainTexture = texture;

			// Keeps the resolved id even when the fallback texture was drawn.
			this._emblemId = emblem_id;
		}
	}
}
