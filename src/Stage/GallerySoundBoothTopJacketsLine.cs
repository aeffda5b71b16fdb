/*
 * Holds a row of four jacket tiles built from a prefab under a grid. Init creates and initializes
 * them, all tied to one scroll view. SetJacketDatas fills the first tiles from parallel arrays and
 * hides the rest, and each tile's click is passed on to CallbackDetailOpenLine with its index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class GallerySoundBoothTopJacketsLine : MonoBehaviour
	{
		public delegate void CallbackDetailOpenFunc(int index);
		public CallbackDetailOpenFunc CallbackDetailOpenLine = null;

		private const int MAX_JACKET_NUMBER = 4;
		
		[SerializeField] private GameObject _parentJacket;
		[SerializeField] private GameObject _prefabJacket;
		
		private GallerySoundBoothTopJacket[] _jackets = new GallerySoundBoothTopJacket[MAX_JACKET_NUMBER];

		
		private void Start()
		{
			
		}
		
		public void Init(UIScrollView scrollView)
		{
			for (int i = 0; i < MAX_JACKET_NUMBER; i++)
			{
				_jackets[i] = GalleryManager.CreatePrefab( _prefabJacket , _parentJacket , 0.0f , 0.0f ).GetComponent<GallerySoundBoothTopJacket>();
				_jackets[i].Init(scrollView);
			}
			
			UIGrid grid = _parentJacket.GetComponent<UIGrid>() ;
			grid.repositionNow = true;
		}
		
		/// <summary>
		/// jacketIds decides how many tiles are filled, so it may hold at most four entries, and
		/// openFlags and indexs need at least as many. E.g. two ids fill tiles 0 and 1 and hide 2
		/// and 3. Init must have run first.
		/// </summary>
		public void SetJacketDatas(int[] jacketIds , bool[] openFlags , int[] indexs , List<WorkLiveData.LiveData> list, List<int> nonOpenList)
		{
			this.gameObject.SetActive(true);
			int jacketDataNum = jacketIds.Length;
			
			for (int i = 0; i < jacketDataNum; i++)
			{
				_jackets[i].SetActive(true);
				_jackets[i].SetAllData(jacketIds[i] , openFlags[i] , indexs[i] , list, nonOpenList);
				_jackets[i].CallbackDetailOpenJacket = CallbackDetailOpen;
			}
			
			for (int i = jacketDataNum; i < MAX_JACKET_NUMBER; i++)
			{
				_jackets[i].SetActive(false);
			}
		}

		/// <summary>
		/// Showing turns on all four tiles, including empty ones, until SetJacketDatas runs again.
		/// </summary>
		public void SetActive(bool flag)
		{
			this.gameObject.SetActive( flag );
			for (int i = 0; i < MAX_JACKET_NUMBER; i++)
			{
				_jackets[i].SetActive( flag );
			}
		}
		
		public void CallbackDetailOpen(int index)
		{
			if ( CallbackDetailOpenLine != null)
			{
				CallbackDetailOpenLine(index);
			}
		}
	}
}
