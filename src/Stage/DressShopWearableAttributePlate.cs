/*
 * Fills a dress shop plate with an attribute's icon and caption, deriving both the sprite name and
 * the caption text id from the attribute enum's integer value.
 */
using UnityEngine;

namespace Stage
{
    public class DressShopWearableAttributePlate : MonoBehaviour
    {
        private const string ATTRIBUTE_ICON = "icon_type_{0:00}";

        /////////////////////////
        // Inspecterで指定するプロパティ //
        /////////////////////////

        [SerializeField] private UISprite _attributeIcon;   // 属性アイコン
        [SerializeField] private UILabel _labelAttribute;   // 属性ラベル

        /// <summary>
        /// 属性アイコンの設定
        /// </summary>
        /// <param name="attribute">属性の種類</param>
        public void SetAttributeIcon(GameDefine.eAttributeType attribute)
        {
            // The value is zero-padded to two digits, so an attribute with value 3 selects sprite
            // icon_type_03.
            _attributeIcon.spriteName = string.Format(ATTRIBUTE_ICON, (int)attribute);
        }

        /// <summary>
        /// 属性ラベルの設定
        /// </summary>
        public void SetAttributeName(GameDefine.eAttributeType attribute)
        {
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            // The attribute name's text id is 98 + value − 1, so value 1 reads id 98 and value 2
            // reads id 99; that name is inserted into the DressShop023 format text.
            _labelAttribute.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.DressShop023),
                                                 masterDataManager.GetStaticText((StaticText.TextId)98 + (int)attribute - 1));
        }
    }
}
