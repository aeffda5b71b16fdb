/*
 * Builds and fills one row of up to four jacket tiles. Init instantiates all four tiles under
 * _parentJacket, binds each one to the scroll view, and asks the grid to lay them out.
 * SetJacketDatas then fills as many tiles as there are ids and hides the rest; SetActive shows or
 * hides the row together with every tile. Init must run before the other two, since they index
 * into _jackets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage {

	///--------------------------------------------------------------------------------------------
	/// @brief ジャケットを生成して親に入れる役目をしています．
	///--------------------------------------------------------------------------------------------
	public class RoomSoundBoothTopJacketsLine : MonoBehaviour {
		
		[SerializeField] private GameObject _parentJacket;
		[SerializeField] private GameObject _prefabJacket;
		
		/// <summary>
		/// The array is sized from the constant; Init fills every slot.
		/// </summary>
		private RoomSoundBoothTopJacket[] _jackets = new RoomSoundBoothTopJacket[MAX_JACKET_NUMBER];
		private const int MAX_JACKET_NUMBER = 4; //一列にいくつのジャケットがのこせるか．ここで制約をかけます．
		
		///--------------------------------------------------------------------------------------------
		/// @brief mono
		///--------------------------------------------------------------------------------------------
		private void Start() {
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief 初期化 ジャケットを生成して，scrollViewを登録して渡して，親に入れます．
		/// @param  scrollView ScrollViewを指します．
		///--------------------------------------------------------------------------------------------
		public void Init(UIScrollView scrollView) {
			// All four tiles are always created, even if a row later holds fewer.
			int jacketNum = MAX_JACKET_NUMBER;
			for (int i = 0; i < jacketNum; i++) {
				//自分で持っているジャケットの入れ物を作る．１つにつきprefabJacketのクローンを1つ作ります．
				_jackets[i] = RoomUtil.CreatePrefab(_prefabJacket, _parentJacket).GetComponent<RoomSoundBoothTopJacket>();
				//初期化をしています．
				_jackets[i].Init(scrollView);
			}
			//今作ったばかりのものを親へ
			UIGrid uiGrid = _parentJacket.GetComponent<UIGrid>();
			// Requests the grid to reposition its children so the new tiles are laid out.
			uiGrid.repositionNow = true;//これはジャケットが入っているやつですが．
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief 4つのジャケットを受け取って初期化や画像の登録などをしています．
		/// @param  jacketIds ジャケットの画像のID
		/// @param  openFlags ジャケットのOpen情報
		/// @param  indexs ジャケットの曲の再生番号
		/// @param  list 曲情報がまとまっているリスト
		/// @param  nonOpenList 未解放の曲のリスト
		///--------------------------------------------------------------------------------------------
		public void SetJacketDatas(
			int[] jacketIds,
			bool[] openFlags,
			int[] indexs,
			List<WorkLiveData.LiveData> list,
			List<int> nonOpenList
		) {
			gameObject.SetActive(true);
			// jacketIds decides the count; openFlags and indexs must be at least as long, and the
			// count may not exceed four.
			int jacketsLength = jacketIds.Length;
			for (int i = 0; i < jacketsLength; i++) {
				_jackets[i].SetActive(true);
				_jackets[i].SetAllData(jacketIds[i], openFlags[i], indexs[i], list, nonOpenList);
			}

			// With three ids, tiles 0 to 2 are filled and tile 3 is hidden.
			for (int i = jacketsLength; i < MAX_JACKET_NUMBER; i++) {
				_jackets[i].SetActive(false);
			}
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief 行と全ジャケットの表示・非表示を切り替えます．
		/// @param flag Flag
		///--------------------------------------------------------------------------------------------
		public void SetActive(bool flag) {
			gameObject.SetActive(flag);
			// Every tile follows the row flag, including tiles that SetJacketDatas had hidden.
			for (int i = 0; i < MAX_JACKET_NUMBER; i++) {
				_jackets[i].SetActive(flag);
			}
		}
	}
}
