/*
 * Shows one jewel purchase plate in the shop list. SetData picks a row from the master shop table
 * by list index and fills the title, jewel count, price labels and icon. It also keeps the counts,
 * price and store product id for the owning popup to read. SetCallbackFuncForButton wires the
 * plate's button so that its click handler receives this panel as its first argument.
 */
using UnityEngine;

namespace Stage
{
	public class ShopPanelBuyJewel : MonoBehaviour
	{
		[SerializeField]
		private GameObject _button;
		
		[SerializeField]
		private UILabel _title;
		
		[SerializeField]
		private UILabel _jewelNumber;
		
		[SerializeField]
		private UILabel _price;
		
		[SerializeField]
		private UILabel _labelPrice;
		
		[SerializeField]
		private UILabel _labelButton;

		[SerializeField]
		private GameObject _jewelNumberObject;

		[SerializeField]
		private UI2DSprite _jewelSprite;

		/// <summary>
		/// These values are cached from the master shop row by SetData and read through the public
		/// properties when the buy button is pressed.
		/// </summary>
		private int mJewelNum;
		private int mFreeJewelNum;
		private int mPrice;
		private string mStoreProductId = string.Empty;

		public int jewelNum { get { return mJewelNum; } }
		public int freeJewelNum { get { return mFreeJewelNum; } }
		public int price { get { return mPrice; } }
		public string storeProductId { get { return mStoreProductId; } }

		private enum eIconType
		{
			DEFAULT = 1,
			NUMBER60 = 60,
			NUMBER360 = 360,
			NUMBER760 = 760,
			NUMBER1300 = 1300,
			NUMBER2650 = 2650,
			NUMBER4200 = 4200,
			NUMBER8400 = 8400,
		};

		void Awake()
		{
			_labelPrice.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0056); //価格
			_labelButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0015); //購入する
		}
		

		public void OnClickButton(GameObject button)
		{
		}

		/// <summary>
		/// Earlier onClick delegates are cleared first so a reused plate never fires twice. The
		/// delegate's first parameter is then set to this panel so the handler learns which plate
		/// was pressed, which means the delegate needs at least one parameter.
		/// </summary>
		public void SetCallbackFuncForButton(EventDelegate callbackDelegate)
		{
			StageButton2D btn = _button.GetComponent<StageButton2D>();
            btn.onClick.Clear();

			callbackDelegate.parameters[0].value = this;
            btn.onClick.Add(callbackDelegate);
		}
		
		/// <summary>
		/// The list index is zero based while master shop keys start at 1, so index 2 reads the row
		/// with key 3. An index with no matching key makes the dictionary lookup throw.
		/// </summary>
		public void SetData(int index)
		{
			int id = 0;
			id = index + 1;

			switch (index)
			{
			case 0: SetJewelIcon( eIconType.NUMBER60 ); _jewelNumberObject.SetActive(false); break;
			case 1: SetJewelIcon( eIconType.NUMBER360 ); break;
			case 2: SetJewelIcon( eIconType.NUMBER760 ); break;
			case 3: SetJewelIcon( eIconType.NUMBER1300 ); break;
			case 4: SetJewelIcon( eIconType.NUMBER2650 ); break;
			case 5: SetJewelIcon( eIconType.NUMBER4200 ); break;
			case 6: SetJewelIcon( eIconType.NUMBER8400 ); break;
			}

			MasterShop shopData = SingletonMonoBehaviour<MasterDataManager>.instance.masterShop;
			MasterShop.Shop targetData = shopData.dictionary[id];

			SetTitleText( (string)targetData.name );
			SetJewelNumber( (int)targetData.charge_jewel, (int)targetData.free_jewel );
			SetPrice( (int)targetData.price );
			SetStoreProductId( (string)targetData.store_product_id );
		}

		/// <summary>
		/// Loads the reward icon texture and wraps the whole texture in a sprite pivoted at its
		/// bottom-left corner. If loading returns null, the previous sprite stays.
		/// </summary>
		private void SetJewelIcon( eIconType type )
		{
			Texture2D iconImage = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( StageUtil.GetRewardIconTexturePath( 3, 0 ), true );

			if( iconImage != null )
			{
				_jewelSprite.sprite2D = Sprite.Create( iconImage, new Rect(0,0,iconImage.width,iconImage.height), Vector2.zero );
			}
		}
		
		/// <summary>
		/// Num1 is the charged jewel count and Num2 the free bonus. The count label is filled only
		/// when a bonus exists, so a plate with no bonus shows an empty count, while both numbers
		/// are still stored.
		/// </summary>
		private void SetJewelNumber( int Num1, int Num2 )
		{
			_jewelNumberObject.SetActive(true);

			if( Num2 > 0 )
			{ 
				_jewelNumber.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0013 ) , Num1.ToString(), Num2.ToString() ); //購入数 + ボーナス
			}
			else
			{
				_jewelNumber.text = string.Empty;
			}

			mJewelNum = Num1;
			mFreeJewelNum = Num2;
		}

		private void SetTitle( int Num )
		{
			_title.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0012 ) , Num.ToString() ); //急速補給 +○個
		}
		
		private void SetTitleText( string text )
		{
			_title.text = text; // マスターデータから取得する
		}

		/// <summary>
		/// The price is shown through the Shop0014 format and stored so the popup can add it to the
		/// monthly total in its spending limit check.
		/// </summary>
		private void SetPrice( int Num )
		{
			_price.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0014 ) , Num.ToString() ); //￥ ○○○
			
			mPrice = Num;
		}

		private void SetStoreProductId( string id )
		{
			mStoreProductId = id;
		}
	}
}
