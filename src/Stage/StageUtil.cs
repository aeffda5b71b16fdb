/*
 * Builds asset bundle names and resource paths for 3D character heads, bodies and accessories and
 * for reward icons, and gathers other static helpers for text wrapping, story and announcement
 * checks, star rank icons, rarity mapping and quality settings. Most path builders first turn a
 * dress or accessory id of 0 into the default of 1, then split on IsModelCommonDressId or
 * IsModelCommonAccId: ids below 1000 take shared names that depend on shape or colour, while other
 * ids take one name per id. Overloads that take a card id read MasterDataManager to derive dress,
 * skin, bust, accessory and colour, then hand these to the Direct builders. State is read from and
 * written to the MasterDataManager, WorkDataManager, LocalData and TempData singletons.
 * GetAnnounceAnimeId and UpdateAnnounceData work as a pair: the first picks an announcement by
 * comparing against stored numbers and times, and the second stores them once it has been shown.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using MELVEFEN.Main.Utility;
using Cute;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// Holds only enums, constants and static methods, so it keeps no state of its own between
	/// calls; all game state it reads or changes lives in the MasterDataManager, WorkDataManager,
	/// LocalData and TempData singletons.
	/// </summary>
	public class StageUtil
	{
        //================================================================================
        // enum
        //================================================================================

		public enum StageLayers
		{
			/// <summary>
			/// These are plain integers. If one is assigned to GameObject.layer, as
			/// ChangeLayerWithAllChildren does with its int argument, it has to stay within Unity's
			/// 0 to 31 layer range.
			/// </summary>
			Background3d = 20,
			Character3d = 21,
		}

        /// <summary>
        /// SetStarIcon formats the numeric value into STAR_RANK_ICON_PATH, so the declaration order
        /// fixes the sprite names: NORMAL is 1, NORMAL_MAX 2, SSRARE_MAX 3 and SSRARE 4. Reordering
        /// the members would change which icon each case shows.
        /// </summary>
        public enum eStarRankIconType
        {
            NONE = 0,
            NORMAL,
            NORMAL_MAX,
            SSRARE_MAX,
            SSRARE
        }

        //================================================================================
        // const
        //================================================================================

        // デバッグのみ使用
        public const int COMMON_DRESS_ID = 1000; // SelectUnit.cs内のconstに合わせて設定
        public const int COMMON_ACC_ID = 1000; // 現在は無視されます

        public const int DEFAULT_FACE_ID = 101;
        /// <summary>
        /// Stands in whenever a dress id of 0 reaches a path builder; because 1 is below 1000, the
        /// substitute always counts as a common dress.
        /// </summary>
        public const int DEFAULT_DRESS_ID = 1;
        /// <summary>
        /// Stands in whenever an accessory id of 0 reaches a path builder; because 1 is below 1000,
        /// it always passes IsModelCommonAccId.
        /// </summary>
        public const int DEFAULT_ACC_ID = 1;

        /// <summary>
        /// Body of a regex character class, placed between brackets by LineHeadWrap: a break is
        /// moved earlier whenever the character right after it is in this set, so none of these can
        /// start a wrapped line. The verbatim string keeps the backslashes as regex escapes.
        /// </summary>
        private const string TARGET_BEGIN_LINE_CHAR = @"､、｡。\)）\]」』\}】,〕〉》〟\’\”\.・:; 　\!\?！？…ーー〜～－☆★♪ヽヾーぁぃぅぇぉっゃゅょァィゥェォッャュョ\‐＝～゛゜/％";
        /// <summary>
        /// Character-class body for opening brackets and quotes that may not end a line;
        /// LineHeadWrap moves a break earlier when the last character before it is one of these, so
        /// the opener moves onto the next line with the text it opens.
        /// </summary>
        private const string TARGET_END_LINE_CHAR = @"\(\[\｛〔〈《「『【\〝‘\（“";
        /// <summary>
        /// Captures one regex metacharacter so that LineHeadWrap can replace it with a backslash
        /// and itself via the pattern "\\$1". This turns an emitted line into a literal pattern for
        /// removing that line from the remaining text.
        /// </summary>
        private const string REG_ESCAPE = @"([\(\)\{\}\[\]\$\-\+\?\*\.\^\!\|])";
        /// <summary>
        /// Runs of ASCII and half-width punctuation. LineHeadWrap counts each of these characters
        /// as half a character when it widens a line; the + makes every match a whole run, and the
        /// lengths of the matches are summed.
        /// </summary>
        private const string SINGLE_CHARACTERS = @"[ \!\?\(\):;,\./\[\]｡､]+";
        /// <summary>
        /// Runs of ASCII digits and letters. LineHeadWrap counts each of these characters as a
        /// third of a character when it widens a line.
        /// </summary>
        private const string HALF_SINGLE_CHARACTERS = @"[0-9A-Za-z]+";

        /// <summary>
        /// {0:00} pads the eStarRankIconType value to two digits, so NORMAL_MAX (2) gives
        /// icon_star_rank_02.
        /// </summary>
        private const string STAR_RANK_ICON_PATH = "icon_star_rank_{0:00}";

		/// <summary>
		/// SetStampIconSize applies this one value to both width and height, so stamp icons always
		/// come out square.
		/// </summary>
		private const int STAMP_ICON_SIZE = 82;

        //================================================================================
        // static
        //================================================================================

        public static string GetAppVersionName()
        {
			string ret = string.Empty;

            // The result comes straight from DeviceManager; the empty initial value is always
            // overwritten.
            ret = DeviceManager.GetAppVersionName();

			return ret;
        }

        public static string GetResourcesVersionName()
        {
            // Reads the resource version saved under the key RES_VER; the second argument is what
            // comes back when nothing has been saved under that key yet.
            return SavedataManager.GetString("RES_VER", "10022900");
        }

		public static string GetShaderAssetBundlePath(int no)
        {
			// Only indexes 0 to 3 have a bundle, and 4 or more returns null. Index 0 gives the
			// unnumbered name, and 1 to 3 get a two-digit suffix, so 2 gives 3d_shader02.unity3d.
			// Negative indexes are not caught here and are formatted with a minus sign.
			if(no >= 4)
			{
				return null;
			}
			if(no == 0)
			{
				return string.Format("{0}.unity3d", "3d_shader");
			}
			return string.Format("{0}{1:D02}.unity3d", "3d_shader", no);
        }

        public static string GetFaceAssetBundlePathDirect(int charaId, int dressId, int subId)
        {
            // The 0-to-default swap happens before the common check, so a dress id of 0 always
            // takes the common branch.
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            // Common dresses share one head bundle per character, so the dress id is left out of
            // the name; any other dress gets one head bundle per character and dress pair. For
            // example, chara 101 with dress 1 and sub 0 gives 3d_chara_head_0101.unity3d, and
            // dress 2001 with sub 3 gives 3d_chara_head_0101_2001_sub003.unity3d.
            if (IsModelCommonDressId(dressId))
            {
                if (subId == 0)
                {
                    return string.Format("{0}{1:0000}.unity3d", "3d_chara_head_", charaId);
                }

                // サブ
                return string.Format("{0}{1:0000}_sub{2:000}.unity3d", "3d_chara_head_", charaId, subId);
            }
            else
            {
                if (subId == 0)
                {
                    return string.Format("{0}{1:0000}_{2:0000}.unity3d", "3d_chara_head_", charaId, dressId);
                }

                // サブ
                return string.Format("{0}{1:0000}_{2:0000}_sub{3:000}.unity3d", "3d_chara_head_", charaId, dressId, subId);
            }
        }

        /// <summary>
        /// Unlike most builders here, this one does no 0-to-default swap and no common split: the
        /// dress id is formatted exactly as given, so 0 gives 3d_chara_body_0000.unity3d.
        /// </summary>
        public static string GetBodyAssetBundlePathDirect(int dressId)
        {
            return string.Format("{0}{1:0000}.unity3d", "3d_chara_body_", dressId);
        }

        public static string GetBodyMeshAssetBundlePathDirect(int dressId, int heightId, int weightId, int bustId, bool isLod)
        {
            // 0だったら、1に差し替える
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            // Common dresses have one mesh per body shape, so the height, weight and bust ids are
            // appended. For example, dress 1, height 2, weight 0, bust 1 with isLod true gives
            // 3d_md_body0001_2_0_1_lod.unity3d. Other dresses ignore the three shape ids and vary
            // only by LOD.
            if (IsModelCommonDressId(dressId))
            {
                // 体型依存する共通mesh
                if (isLod)
                {
                    return string.Format("{0}{1:0000}_{2}_{3}_{4}_lod.unity3d", "3d_md_body", dressId, heightId, weightId, bustId);
                }
                else
                {
                    return string.Format("{0}{1:0000}_{2}_{3}_{4}.unity3d", "3d_md_body", dressId, heightId, weightId, bustId);
                }
            }
            else
            {
                // 体型依存しない専用mesh
                if (isLod)
                {
                    return string.Format("{0}{1:0000}_lod.unity3d", "3d_md_body", dressId);
                }
                else
                {
                    return string.Format("{0}{1:0000}.unity3d", "3d_md_body", dressId);
                }
            }

        }
        
        public static string GetAccessoryMeshAssetPathDirect(int accId)
        {
            //  0だったら、1に差し替える
            accId = (accId == 0) ? DEFAULT_ACC_ID : accId;

			// App v1.0 add. lock common acc.
			if(IsModelCommonAccId(accId))
			{
				// Only accessory ids below 1000 produce a bundle name, for example 3 gives
				// 3d_md_acc0003.unity3d; an id of 1000 or more gives an empty string instead.
				return string.Format("{0}{1:0000}.unity3d", "3d_md_acc", accId);
			}
			return string.Empty;
        }

        public static string GetBodyTextureAssetPathDirect(int cardId)
        {
            // Looks up the card, then its character by the card's charaId. The dress, skin, bust
            // and colour are then derived in GetBodyTextureAssetPath, which is shared with callers
            // that already hold both records.
            MasterCardData.CardData cardData = MasterDataManager.instance.masterCardData.GetData(cardId);
            MasterCharaData.CharaData charaData = MasterDataManager.instance.masterCharaData.dictionary[(int)cardData.charaId];
                
            return GetBodyTextureAssetPath(cardData, charaData);
        }

        public static string GetBodyTextureAssetPath(MasterCardData.CardData cardData, MasterCharaData.CharaData charaData)
        {
            // The colour index is the card's attribute minus 1, so attribute 1 becomes colour 0 in
            // the name. The dress id goes through GetModelDressId, so a non-zero dress set in the
            // user's data overrides the card's own.
            return GetBodyTextureAssetPathDirect(GetModelDressId(cardData),
                                                 (int)charaData.modelSkinId,
                                                 (int)charaData.modelBustId,
                                                 (int)cardData.attribute - 1);
        }

        public static string GetBodyTextureAssetPathDirect(int dressId, int skinId, int bustId, int colorId)
        {
            // 0だったら、1に差し替える
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            // Common dresses are textured per skin, bust and colour; for example, dress 1, skin 2,
            // bust 1, colour 0 gives 3d_tx_body0001_2_1_0.unity3d. Any other dress uses one
            // texture named by the dress id alone.
            if (IsModelCommonDressId(dressId))
            {
                return string.Format("{0}{1:0000}_{2}_{3}_{4}.unity3d", "3d_tx_body", dressId, skinId, bustId, colorId);
            }
            else
            {
                return string.Format("{0}{1:0000}.unity3d", "3d_tx_body", dressId);
            }
        }

        public static string GetAccessoryTextureAssetPathDirect(int accId, int colorId)
        {
            // 0だったら、1に差し替える
            accId = (accId == 0) ? DEFAULT_ACC_ID : accId;
            
			// App v1.0 add. lock common acc.
			if( IsModelCommonAccId(accId))
			{
				// For example, accessory 1 with colour 2 gives 3d_tx_acc0001_2.unity3d; an
				// accessory id of 1000 or more gives an empty string.
				return string.Format("{0}{1:0000}_{2}.unity3d", "3d_tx_acc", accId, colorId);
			}
			return string.Empty;
        }

        public static string GetFaceMeshPathDirect(int charaId, int dressId, int subId)
        {
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            // Follows the same rules as GetFaceAssetBundlePathDirect, but returns a resource path
            // whose folder and file share one stem. Format items are reused, so the character id
            // appears twice: chara 12, dress 1, sub 2 gives
            // 3D/Chara/Head/chr0012_sub002/Meshes/md_chr0012_sub002.
            if (IsModelCommonDressId(dressId))
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}/Meshes/md_chr{0:0000}", charaId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_sub{1:000}/Meshes/md_chr{0:0000}_sub{1:000}", charaId, subId);
                }
            }
            else
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}/Meshes/md_chr{0:0000}_{1:0000}", charaId, dressId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}_sub{2:000}/Meshes/md_chr{0:0000}_{1:0000}_sub{2:000}", charaId, dressId, subId);
                }
            }
        }

        public static string GetFaceMainTexturePathDirect(int charaId, int dressId, int subId)
        {
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            // The cheek and object texture paths are built by appending a suffix to this result,
            // so changing this format also moves those two paths.
            if (IsModelCommonDressId(dressId))
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}/Textures/tx_chr{0:0000}", charaId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_sub{1:000}/Textures/tx_chr{0:0000}_sub{1:000}", charaId, subId);
                }
            }
            else
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}/Textures/tx_chr{0:0000}_{1:0000}", charaId, dressId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}_sub{2:000}/Textures/tx_chr{0:0000}_{1:0000}_sub{2:000}", charaId, dressId, subId);
                }
            }
        }

        public static string GetFaceCheekTexturePathDirect(int charaId, int dressId, int subId)
        {
            // For example, chara 12, dress 1, sub 0 gives
            // 3D/Chara/Head/chr0012/Textures/tx_chr0012_cheek.
            string path = GetFaceMainTexturePathDirect(charaId, dressId, subId);
            path += "_cheek";

            return path;
        }

        public static string GetFaceObjTexturePathDirect(int charaId, int dressId, int subId)
        {
            // 共通制服にはオブジェクトテクスチャなし
            if (IsModelCommonDressId(dressId))
            {
                return string.Empty;
            }

            string path = GetFaceMainTexturePathDirect(charaId, dressId, subId);
            path += "_obj";

            return path;
        }

        public static string GetBodyMeshPathDirect(int dressId, int heightId, int weightId, int bustId, bool isLod)
        {
            // 0だったら、1に差し替える
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            // Gives the same choice as GetBodyMeshAssetBundlePathDirect, as a resource path with
            // the suffix _LOD in upper case. For example, dress 1, height 2, weight 0, bust 1 with
            // LOD gives 3D/Chara/Body/body0001/Meshes/md_body0001_2_0_1_LOD.
            if (IsModelCommonDressId(dressId))
            {
                if (isLod)
                {
                    return string.Format("3D/Chara/Body/body{0:0000}/Meshes/md_body{0:0000}_{1}_{2}_{3}_LOD", dressId, heightId, weightId, bustId);
                }
                else
                {
                    return string.Format("3D/Chara/Body/body{0:0000}/Meshes/md_body{0:0000}_{1}_{2}_{3}", dressId, heightId, weightId, bustId);
                }
            }
            else
            {
                if (isLod)
                {
                    return string.Format("3D/Chara/Body/body{0:0000}/Meshes/md_body{0:0000}_LOD", dressId);
                }
                else
                {
                    return string.Format("3D/Chara/Body/body{0:0000}/Meshes/md_body{0:0000}", dressId);
                }
            }
        }
       
        public static string GetAccessoryMeshPathDirect(int accId)
        {
            accId = (accId == 0) ? DEFAULT_ACC_ID : accId;
           
			// App v1.0 add. lock common acc.
			if(IsModelCommonAccId(accId))
			{
				// For example, accessory 3 gives 3D/Chara/Accessory/acc0003/Meshes/md_acc0003; ids
				// of 1000 or more give an empty string.
				return string.Format("3D/Chara/Accessory/acc{0:0000}/Meshes/md_acc{0:0000}", accId);
			}
			return string.Empty;
        }

        public static string GetBodyTexturePath(int cardId)
        {
            // Resource-path counterpart of GetBodyTextureAssetPathDirect(int): it does the same
            // card and character lookup and derives the same arguments, but the final string comes
            // from GetBodyTexturePathDirect.
            MasterCardData.CardData cardData = MasterDataManager.instance.masterCardData.GetData(cardId);
            MasterCharaData.CharaData charaData = MasterDataManager.instance.masterCharaData.dictionary[(int)cardData.charaId];

            return GetBodyTexturePath(cardData, charaData);
        }

        public static string GetBodyTexturePath(MasterCardData.CardData cardData, MasterCharaData.CharaData charaData)
        {
            // The colour index is the attribute minus 1, so attribute 3 gives colour 2; the dress
            // id is chosen by GetModelDressId, where user data comes first.
            return GetBodyTexturePathDirect(GetModelDressId(cardData), (int)charaData.modelSkinId, (int)charaData.modelBustId, (int)cardData.attribute - 1);
        }

        public static string GetBodyTexturePathDirect(int dressId, int skinId, int bustId, int colorId)
        {
            // 0だったら、1に差し替える
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;

            if (IsModelCommonDressId(dressId))
            {
                // For example, dress 1, skin 2, bust 1, colour 0 gives
                // 3D/Chara/Body/body0001/Textures/tx_body0001_2_1_0.
                return string.Format("3D/Chara/Body/body{0:0000}/Textures/tx_body{0:0000}_{1}_{2}_{3}", dressId, skinId, bustId, colorId);
            }
            else
            {
                return string.Format("3D/Chara/Body/body{0:0000}/Textures/tx_body{0:0000}", dressId);
            }

        }


        public static string GetAccessoryTexturePath(int cardId)
        {
            MasterCardData.CardData cardData = MasterDataManager.instance.masterCardData.GetData(cardId);
            return GetAccessoryTexturePath(cardData);
        }

        public static string GetAccessoryTexturePath(MasterCardData.CardData cardData)
        {
			// GetModelAccId returns 1 for any card, so every card resolves to accessory 0001, and
			// only the colour, the attribute minus 1, varies between cards.
			return GetAccessoryTexturePathDirect(GetModelAccId(cardData), (int)cardData.attribute - 1);
        }

        public static string GetAccessoryTexturePathDirect(int accId, int colorId)
        {
            accId = (accId == 0) ? DEFAULT_ACC_ID : accId;

			// App v1.0 add. lock common acc.
			if( IsModelCommonAccId(accId))
			{
				// For example, accessory 1 with colour 0 gives
				// 3D/Chara/Accessory/acc0001/Textures/tx_acc0001_0.
				return string.Format("3D/Chara/Accessory/acc{0:0000}/Textures/tx_acc{0:0000}_{1}", accId, colorId);
			}
			return string.Empty;
        }

        public static string GetAccessoryParamPathDirect(int accId)
        {
			string ret = string.Empty;
			accId = (accId == 0) ? DEFAULT_ACC_ID : accId;
			if ( IsModelCommonAccId(accId) )
			{
				ret = string.Format("3D/Chara/Accessory/acc{0:0000}/Parameter/prm_acc{0:0000}", accId);
			}
			else
			{
                // Formatting an empty format string just gives it back, so accessory ids of 1000
                // or more end with an empty parameter path.
                ret = string.Format(string.Empty);
            }
            return ret;
        }

        public static string GetFaceAnimatorPathDirect(int charaId, int dressId, int subId)
        {
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;
            
            // Uses the same four-way split on common dress and sub id as the other head paths,
            // with files under Motions carrying an ac_ prefix; chara 12, dress 1, sub 0 gives
            // 3D/Chara/Head/chr0012/Motions/ac_chr0012.
            if (IsModelCommonDressId(dressId))
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}/Motions/ac_chr{0:0000}", charaId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_sub{1:000}/Motions/ac_chr{0:0000}_sub{1:000}", charaId, subId);
                }
            }
            else
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}/Motions/ac_chr{0:0000}_{1:0000}", charaId, dressId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}_sub{2:000}/Motions/ac_chr{0:0000}_{1:0000}_sub{2:000}", charaId, dressId, subId);
                }
            }
        }

        public static string GetFaceClothPathDirect(int charaId, int dressId, int subId)
        {
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;
            
            // Same split as the other head paths. The cloth file sits under Clothes and ends in
            // _cloth, for example 3D/Chara/Head/chr0012/Clothes/md_chr0012_cloth for a common
            // dress with no sub.
            if (IsModelCommonDressId(dressId))
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}/Clothes/md_chr{0:0000}_cloth", charaId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_sub{1:000}/Clothes/md_chr{0:0000}_sub{1:000}_cloth", charaId, subId);
                }
            }
            else
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}/Clothes/md_chr{0:0000}_{1:0000}_cloth", charaId, dressId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}_sub{2:000}/Clothes/md_chr{0:0000}_{1:0000}_sub{2:000}_cloth", charaId, dressId, subId);
                }
            }
        }

        /// <summary>
        /// No 0-to-default swap and no common split here: dress 0 gives
        /// 3D/Chara/Body/body0000/Clothes/md_body0000_cloth.
        /// </summary>
        public static string GetBodyClothPathDirect(int dressId)
        {
            return string.Format("3D/Chara/Body/body{0:0000}/Clothes/md_body{0:0000}_cloth", dressId);
        }

        public static string GetFaceClothCollisionPathDirect(int charaId, int dressId, int subId)
        {
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;
            
            // Shares its folder with GetFaceClothPathDirect and differs only in the _collision
            // suffix, so the two paths have to change together.
            if (IsModelCommonDressId(dressId))
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}/Clothes/md_chr{0:0000}_collision", charaId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_sub{1:000}/Clothes/md_chr{0:0000}_sub{1:000}_collision", charaId, subId);
                }
            }
            else
            {
                if (subId == 0)
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}/Clothes/md_chr{0:0000}_{1:0000}_collision", charaId, dressId);
                }
                else
                {
                    return string.Format("3D/Chara/Head/chr{0:0000}_{1:0000}_sub{2:000}/Clothes/md_chr{0:0000}_{1:0000}_sub{2:000}_collision", charaId, dressId, subId);
                }
            }
        }

        /// <summary>
        /// Like GetBodyClothPathDirect, the dress id is used as given, with no swap or common
        /// split.
        /// </summary>
        public static string GetBodyClothCollisionPathDirect(int dressId)
        {
            return string.Format("3D/Chara/Body/body{0:0000}/Clothes/md_body{0:0000}_collision", dressId);
        }
        
        public static int GetSubIdFromMaster(int charaId, int dressId, Master3DCharaData master3DCharaData, int songId, bool isCenter)
        {
            Master3DCharaData.LoadSettingData setting;
            int retSubId = 0;
            
            dressId = (dressId == 0) ? DEFAULT_DRESS_ID : dressId;
            
            // All common dresses are looked up under dress id 0, so any dress below 1000 shares a
            // single load setting for each character and song.
            if (IsModelCommonDressId(dressId))
            {
                dressId = 0;
            }
            
            // With no master data, or no matching setting, the sub id stays 0, which the head path
            // builders read as no sub model.
            if (master3DCharaData != null)
            {
                if (master3DCharaData.GetLoadCharaSongSetting(out setting, charaId, dressId, songId, isCenter))
                {
                    // A setting marked centre-only applies only when isCenter is true; any other
                    // setting applies in all cases. For example, a setting with subId 2 and
                    // isCenterOnly set returns 0 when called with isCenter false.
                    if (setting.isCenterOnly)
                    {
                        if (isCenter)
                        {
                            retSubId = setting.subId;
                        }
                    }
                    else
                    {
                        retSubId = setting.subId;
                    }
                }
            }

            return retSubId;
        }

        public static bool IsModelCommonDressId(int dressId)
        {
            // Integer division truncates toward zero, so every id from -999 to 999 counts as
            // common: 999/1000 is 0, which is common, while 1000/1000 is 1, which is not. Zero and
            // negative ids therefore count as common too.
            return ((dressId / 1000 == 0)) ? true : false;
        }

        public static bool IsModelCommonAccId(int accId)
        {
            // Same test for accessories: any id whose division by 1000 gives 0, which includes 0
            // and negatives, counts as common.
            return ((accId / 1000 == 0)) ? true : false;
        }

        public static int GetModelDressId(int cardId)
        {
            return GetModelDressId(MasterDataManager.instance.masterCardData.GetData(cardId));
        }
        
        public static int GetModelDressId(MasterCardData.CardData cardData)
        {
            int dressId;

			// user setting
            if (WorkDataManager.instance.userData != null)
            {
                // A non-zero dress id in the user's own data wins for every card; the card decides
                // only when the user data is missing or its dressId is 0.
                dressId = (int)WorkDataManager.instance.userData.userData.dressId;
                if (dressId != 0)
                {
                    return dressId;
                }
            }

			// master
            if (cardData != null)
            {
                // A card with openDressId 0, or a null card, falls back to dress 1.
                if (cardData.openDressId == 0)
                {
                    dressId = 1;
                }
                else
                {
                    dressId = (int)cardData.openDressId;
                }
            }
            else
            {
                dressId = 1;
            }

            return dressId;
        }

        public static int GetModelAccId(int cardId)
        {
            return GetModelAccId(MasterDataManager.instance.masterCardData.GetData(cardId));
        }

        public static int GetModelAccId(MasterCardData.CardData cardData)
        {
            // Ignores the card, even when it is null, and always answers 1, which is a common
            // accessory id.
            return 1;
        }

        public static bool IsUnitDressId(int dressId)
        {
            // True for any id of 7000000 or more, so 6999999 gives false.
            if (dressId >= 7000000)
            {
                return true;
            }
            return false;
        }
        
        public static string GetRewardIconAssetBundlePath(int rewardType, int id = 0, int num = 0, bool useNumImage = false)
		{
            // Switches on raw reward type numbers, while the SS variant casts to
            // GameDefine.eRewardType. Types without a case here, including 9, which
            // GetRewardIconTexturePath handles, give an empty string.
            switch (rewardType)
            {
                // スターマニー
                case 1:
                    // With useNumImage the amount becomes part of the name without padding, so num
                    // 500 gives item_90001_s_500.unity3d.
                    if (useNumImage)
                    {
                        return string.Format("item_90001_s_{0}.unity3d", num);
                    }
                    else
                    {
                        return "item_90001_s.unity3d";
                    }

                // 友情ポイント
                case 2:
                    if (useNumImage)
                    {
                        return string.Format("item_90011_s_{0}.unity3d", num);
                    }
                    else
                    {
                        return "item_90011_s.unity3d";
                    }

                // スタージュエル
                case 3:
                case 4:
                    return "item_90021_s.unity3d";

                // アイテム
                case 5:
                    // Item ids 60001 to 60099 are folded into 60001 before anything else, so they
                    // all share one icon and the 60001 rule below covers all of them.
                    id = StageUtil.CheckItemId(id);
					// Unless a number image is asked for, num is forced to 1 so that the plain
					// icon is chosen; id 60001 keeps its num even then. For example, id 60005 with
					// num 3 gives item_60001_s_3.unity3d, while id 100 with num 3 gives
					// item_00100_s.unity3d.
					if (!useNumImage && id != 60001)
					{
						num = 1;
					}
					if (num > 1)
					{
						return string.Format("item_{0:D5}_s_{1}.unity3d", id, num);
					}
					return string.Format("item_{0:D5}_s.unity3d", id);

                // カード
                case 6:
                    // D6 pads the card id to six digits, so 5 becomes card_000005_s.unity3d.
                    return string.Format("card_{0:D6}_s.unity3d", id);

                // ルームアイテム
                case 7:
                    return string.Format("room_icon_{0:D6}.unity3d", id);

                // ライブレポート
                case 8:
                    // A live report goes through two master tables: the detail record gives a live
                    // data id, and that live data gives the jacket number in the name.
                    MasterLiveDetail.LiveDetail liveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[id];
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[(int)liveDetail.liveDataId];
                    return string.Format("jacket_{0:D4}.unity3d", liveData.jacketId);

                // MVプレゼント
                case 10:
                    // Here id is already a live data id, so the detail table is skipped.
                    MasterLiveData.LiveData liveData10 = MasterDataManager.instance.masterLiveData.dictionary[id];
                    return string.Format("jacket_{0:D4}.unity3d", liveData10.jacketId);

                // アピールイベント動画
                case 1001:
                    MasterLiveData.LiveData liveData1001 = MasterDataManager.instance.masterLiveData.dictionary[id];
                    return string.Format("jacket_{0:D4}.unity3d", liveData1001.jacketId);

                // 称号
                case 11:
                    // Titles always use the icon of item 7, item_00007_s.unity3d, whatever id is
                    // passed.
                    return string.Format("item_{0:D5}_s.unity3d", 7);
            }

            return string.Empty;
        }

        public static string GetRewardIconSSAssetBundlePath(int rewardType, int id = 0, int num = 0, bool useNumImage = false)
        {
            // Casts the raw type to GameDefine.eRewardType; a value that matches no case falls
            // through to the empty string at the end.
            switch ((GameDefine.eRewardType)rewardType)
            {
                // スターマニー
                case GameDefine.eRewardType.Money:
                {
                    // With useNumImage the numbered single-s name is returned; only the plain icon
                    // carries the _ss suffix.
                    if (useNumImage)
                    {
                        return string.Format("item_90001_s_{0}.unity3d", num);
                    }
                    else
                    {
                        return "item_90001_ss.unity3d";
                    }
                }

                // 友情ポイント
                case GameDefine.eRewardType.FriendPoint:
                {
                    if (useNumImage)
                    {
                        return string.Format("item_90011_s_{0}.unity3d", num);
                    }
                    else
                    {
                        return "item_90011_ss.unity3d";
                    }
                }
                    
                // スタージュエル
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                {
                    return "item_90021_ss.unity3d";
                }

                // アイテム
                case GameDefine.eRewardType.Item:
                {
                    id = StageUtil.CheckItemId(id);
                    if (!useNumImage && id != 60001)
                    {
                        num = 1;
                    }
                    if (num > 1)
                    {
                        // Numbered item icons keep the _s_ form here as well; only a count of 1 or
                        // less takes the _ss name.
                        return string.Format("item_{0:D5}_s_{1}.unity3d", id, num);
                    }
                    return string.Format("item_{0:D5}_ss.unity3d", id);
                }

                // カード
                case GameDefine.eRewardType.Card:
                {
                    return string.Format("card_{0:D6}_ss.unity3d", id);
                }

                // ルームアイテム
                case GameDefine.eRewardType.RoomItem:
                {
                    return string.Format("room_icon_{0:D6}_ss.unity3d", id);
                }
                    
                // ライブレポート
                case GameDefine.eRewardType.LiveDetail:
                {
                    MasterLiveDetail.LiveDetail liveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[id];
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[(int)liveDetail.liveDataId];
                    // Jacket names carry no size suffix, so this gives the same result as
                    // GetRewardIconAssetBundlePath for the same id.
                    return string.Format("jacket_{0:D4}.unity3d", liveData.jacketId);
                }

                // MVプレゼント
                // アピールイベント動画
                case GameDefine.eRewardType.LiveData:
                case GameDefine.eRewardType.MusicVideo:
                {
                    // Both of these types read id as a live data id and build the name from its
                    // jacket number.
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[id];
                    return string.Format("jacket_{0:D4}.unity3d", liveData.jacketId);
                }
                    
                // 称号
                case GameDefine.eRewardType.Emblem:
                {
                    return string.Format("item_{0:D5}_ss.unity3d", 7);
                }
            }
            
            return string.Empty;
        }
        
        public static string GetRewardIconTexturePath(int rewardType, int id = 0, int num = 0, bool useNumImage = false)
        {
            // Returns resource paths rather than bundle names, and also handles type 9 with a
            // fixed icon; any other type without a case gives an empty string.
            switch (rewardType)
            {
                // スターマニー
                case 1:
                {
                    if (useNumImage)
                    {
                        return string.Format("Item/item_90001_s_{0}", num);
                    }
                    else
                    {
                        return "Item/item_90001_s";
                    }
                }
                
                // 友情ポイント
                case 2:
                {
                    if (useNumImage)
                    {
                        return string.Format("Item/item_90011_s_{0}", num);
                    }
                    else
                    {
                        return "Item/item_90011_s";
                    }
                }
                
                // スタージュエル
                case 3:
                case 4:
                {
                    return "Item/item_90021_s";
                }
                
                // アイテム
                case 5:
                {
                    id = StageUtil.CheckItemId(id);
                    if (!useNumImage && id != 60001)
                    {
                        num = 1;
                    }
                    if (num > 1)
                    {
                        // For example, id 60001 with num 2 and useNumImage true gives
                        // Item/item_60001_s_2, and id 100 gives Item/item_00100_s.
                        return string.Format("Item/item_{0:00000}_s_{1}", id, num);
                    }
                    return string.Format("Item/item_{0:00000}_s", id);
                }
                
                // カード
                case 6:
                {
                    // Unlike the bundle names, the card id is not padded here, so id 5 gives
                    // Card/5/card/card_5_s.
                    return string.Format("Card/{0}/card/card_{0}_s", id);
                }
                
                // ルームアイテム
                case 7:
                {
                    // D6 pads both places the id appears: room item 12 gives
                    // Room/Icon/000012/room_item_000012_s.
                    return string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_s", id);
                }
                    
				// ライブレポート
                case 8:
                {
                    MasterLiveDetail.LiveDetail liveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[id];
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[(int)liveDetail.liveDataId];
                    // For example, jacket 3 gives Jacket/0003/jacket_0003_s.
                    return string.Format("Jacket/{0:D4}/jacket_{0:D4}_s", liveData.jacketId);
                }

                // MVプレゼント
                case 10:
                {
                    MasterLiveData.LiveData liveData10 = MasterDataManager.instance.masterLiveData.dictionary[id];
                    return string.Format("Jacket/{0:D4}/jacket_{0:D4}_s", liveData10.jacketId);
                }

                // アピールイベント動画
                case 1001:
                {
                    MasterLiveData.LiveData liveData1001 = MasterDataManager.instance.masterLiveData.dictionary[id];
                    return string.Format("Jacket/{0:D4}/jacket_{0:D4}_s", liveData1001.jacketId);
                }

                // コミュニティ
                case 9:
                {
                    return "Item/item_00008_s";
                }

                // 称号
                case 11:
                {
                    return "Item/item_00007_s";
                }
            }
            
            return string.Empty;
        }

        public static string GetRewardIconSSTexturePath(int rewardType, int id = 0, int num = 0, bool useNumImage = false)
        {
            // The SS counterpart of GetRewardIconTexturePath. It switches on
            // GameDefine.eRewardType and gives the same paths with _ss in place of _s.
            switch ((GameDefine.eRewardType)rewardType)
            {
                // スターマニー
                case GameDefine.eRewardType.Money:
                {
                    if (useNumImage)
                    {
                        // Unlike the SS bundle-name method, numbered money icons here use the _ss_
                        // form, so num 10 gives Item/item_90001_ss_10.
                        return string.Format("Item/item_90001_ss_{0}", num);
                    }
                    else
                    {
                        return "Item/item_90001_ss";
                    }
                }
                    
                // 友情ポイント
                case GameDefine.eRewardType.FriendPoint:
                {
                    if (useNumImage)
                    {
                        return string.Format("Item/item_90011_ss_{0}", num);
                    }
                    else
                    {
                        return "Item/item_90011_ss";
                    }
                }
                    
                // スタージュエル
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                {
                    return "Item/item_90021_ss";
                }
                
                // アイテム
                case GameDefine.eRewardType.Item:
                {
                    id = StageUtil.CheckItemId(id);
                    if (!useNumImage && id != 60001)
                    {
                        num = 1;
                    }
                    if (num > 1)
                    {
                        return string.Format("Item/item_{0:00000}_ss_{1}", id, num);
                    }
                    return string.Format("Item/item_{0:00000}_ss", id);
                }
                
                // カード
                case GameDefine.eRewardType.Card:
                {
                    // The card id stays unpadded, as in the _s path, so id 5 gives
                    // Card/5/card/card_5_ss.
                    return string.Format("Card/{0}/card/card_{0}_ss", id);
                }
                
                // ルームアイテム
                case GameDefine.eRewardType.RoomItem:
                {
                    return string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_ss", id);
                }
                    
                // ライブレポート
                case GameDefine.eRewardType.LiveDetail:
                {
                    MasterLiveDetail.LiveDetail liveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[id];
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[(int)liveDetail.liveDataId];
                    return string.Format("Jacket/{0:D4}/jacket_{0:D4}_ss", liveData.jacketId);
                }

                // MVプレゼント
                // アピールイベント動画
                case GameDefine.eRewardType.LiveData:
                case GameDefine.eRewardType.MusicVideo:
                {
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[id];
                    return string.Format("Jacket/{0:D4}/jacket_{0:D4}_ss", liveData.jacketId);
                }

                // コミュニティ
                case GameDefine.eRewardType.Community:
                {
                    return "Item/item_00008_ss";
                }
                    
                // 称号
                case GameDefine.eRewardType.Emblem:
                {
                    return "Item/item_00007_ss";
                }
            }
            
            return string.Empty;
        }

        public static string GetRewardName(GameDefine.eRewardType type, int id)
        {
            // Returned unchanged for any type without a case below, such as Card, Emblem or
            // LiveDetail.
            string name = "unknown";

            switch (type)
            {
                // スターマニー
                case GameDefine.eRewardType.Money:
                    name = "マニー";
                    break;
                    
                // 友情ポイント
                case GameDefine.eRewardType.FriendPoint:
                    name = "友情pt";
                    break;

                // スタージュエル
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    name = "スタージュエル";
                    break;
                    
                // アイテム
                case GameDefine.eRewardType.Item:
                    MasterItemData masterItemData = MasterDataManager.instance.masterItemData;
                    // Item names come straight from the item master, keyed by the id as passed;
                    // unlike the icon methods, this id is not folded by CheckItemId.
                    name = (string)(masterItemData.dictionary[id].name);
                    break;
                    
                // 楽曲
                case GameDefine.eRewardType.LiveData:
                    // Song names go from live data to music data, so id has to be a live data id.
                    MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[id];
                    MasterMusicData.MusicData music = MasterDataManager.instance.masterMusicData.dictionary[(int)liveData.musicDataId];
                    name = (string)(music.name);
                    break;
                    
                // ルームアイテム
                case GameDefine.eRewardType.RoomItem:
                    MasterRoomItem masterRoomItem = MasterDataManager.instance.masterRoomItem;
                    MasterRoomItem.RoomItem rewardRoomItem = masterRoomItem.GetDataFromId(id);
                    // Only this case checks for null: a missing room item leaves the name as
                    // unknown.
                    if (rewardRoomItem != null)
                    {
                        name = (string)(rewardRoomItem.name);
                    }
                    break;
            }
            
            return name;
        }
        
        public static void SetDefaultLiveQuality()
        {
            LocalData.OptionData option = LocalData.instance.option;
            // Starts at the lightest 2D setting, so a GPU level outside the four cases below still
            // leaves Quality2D_Light.
            LocalData.OptionData.eQualityType type = LocalData.OptionData.eQualityType.Quality2D_Light;

            // ロードが遅い端末なら2Dライブ軽量モードにする
            switch (QualityManager.GetGPUQualityLevel())
            {
                case QualityManager.GPUQualityLevel.Level_1:
                    type = LocalData.OptionData.eQualityType.Quality2D_Light;
                    break;

                case QualityManager.GPUQualityLevel.Level_2:
                    type = LocalData.OptionData.eQualityType.Quality2D;
                    break;

                case QualityManager.GPUQualityLevel.Level_3:
                    type = LocalData.OptionData.eQualityType.Quality3D_Light;
                    break;

                case QualityManager.GPUQualityLevel.Level_4:
                    type = LocalData.OptionData.eQualityType.Quality3D;
                    break;
            }

            // The same choice goes to both the live and the MV quality options, and then the
            // option data is saved.
            option.quality = type;
            
            option.mv_quality = type;
            
            option.Save();
        }

        public static void SetCommuLiveQuality()
        {
            LocalData.OptionData.eQualityType mv_quality = LocalData.OptionData.eQualityType.Quality2D_Light;
            
            // ロードが遅い端末なら2Dライブ軽量モードにする
            switch (QualityManager.GetGPUQualityLevel())
            {
                case QualityManager.GPUQualityLevel.Level_1:
                    mv_quality = LocalData.OptionData.eQualityType.Quality2D_Light;
                    break;
                    
                case QualityManager.GPUQualityLevel.Level_2:
                    mv_quality = LocalData.OptionData.eQualityType.Quality2D;
                    break;
                    
                case QualityManager.GPUQualityLevel.Level_3:
                    mv_quality = LocalData.OptionData.eQualityType.Quality3D_Light;
                    break;
                    
                case QualityManager.GPUQualityLevel.Level_4:
                    mv_quality = LocalData.OptionData.eQualityType.Quality3D;
                    break;
            }
            
            // Unlike SetDefaultLiveQuality, the result goes only to TempData; the player's saved
            // option values stay as they are.
            TempData.instance.liveTemp._commuQuality = mv_quality;
        }
        
        /**
        * @brief カードコメントを挿入
        * @return 挿入済みコメント
        */
        public static string GetCardCommentWithInsert(ulong key)
        {
            MasterCardComments.CardComments commentInfo = MasterDataManager.instance.masterCardComments.Get(key);
            if ( commentInfo == null )
            {
                return string.Empty;
            }
            // Only insertWordType 100 fills in a placeholder: the comment is used as a format
            // string, with the user's name as argument {0}. Type 0 and every other value return
            // the comment exactly as stored, braces included.
            int id = (int)commentInfo.insertWordType;
            switch ( id )
            {
            case 0:
                break;
            //プロデューサー名
            case 100:
                // If a type-100 comment holds a brace item other than {0}, or a stray brace,
                // string.Format throws FormatException.
                return string.Format((string)commentInfo.comment, WorkDataManager.instance.userData.userData.userName);
            default:
                break;
            }
            return (string)commentInfo.comment;
        }
        
        public static void SetStarRank(int cardId, int step, UISprite starSprite, UILabel starRankLabel)
        {
            MasterDataManager mdm = MasterDataManager.instance;
            MasterCardData.CardData cardData = mdm.masterCardData.dictionary[cardId];
            MasterStarLessonType.StarLessonType starData = mdm.masterStarLessonType.dictionary[(int)cardData.starLessonType];
            
            // Steps outside the lesson type's minRank to maxRank range, both ends included, leave
            // the sprite and label untouched; with a range of 1 to 5, a step of 0 or 6 does
            // nothing.
            if (step >= starData.minRank && step <= starData.maxRank)
            {
                SetStarIcon((int)cardData.rarity, step, (int)starData.maxRank, starSprite, starRankLabel);
            }
        }
        
        public static void SetStarIcon(int rarity, int step, int maxStarRank, UISprite starSprite, UILabel starRankLabel)
        {
            // NORMAL is the fallback for any rarity outside 1 to 8.
            int type = (int)eStarRankIconType.NORMAL;
            
            switch (rarity)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    // Reaching or passing maxStarRank selects the MAX variant. For example, rarity
                    // 3 at step 5 with a max of 5 gives NORMAL_MAX (2), so the sprite is
                    // icon_star_rank_02.
                    type = (step >= maxStarRank) ? (int)eStarRankIconType.NORMAL_MAX : (int)eStarRankIconType.NORMAL;
                    break;
                    
                case 7:
                case 8:
                    // Rarity 7 or 8 below the max gives SSRARE (4) and icon_star_rank_04; at or
                    // above the max it gives SSRARE_MAX (3).
                    type = (step >= maxStarRank) ? (int)eStarRankIconType.SSRARE_MAX : (int)eStarRankIconType.SSRARE;
                    break;
            }
            
            starSprite.spriteName = string.Format(STAR_RANK_ICON_PATH, type);
            starSprite.MakePixelPerfect();
            // After MakePixelPerfect sets the sprite size, the sprite is scaled by
            // TextureScaleRatio and the rank label by its inverse. With a ratio of 0.5 the sprite
            // gets 0.5 and the label 2, so their product stays 1. A ratio of 0 would make the
            // label scale infinite.
            float scale = ResourcesManager.TextureScaleRatio;
            Vector3 spriteScale = Vector3.one;
            spriteScale.x *= scale;
            spriteScale.y *= scale;
            starSprite.transform.localScale = spriteScale;
            
            Vector3 labelScale = Vector3.one;
            labelScale.x = 1 / scale;
            labelScale.y = 1 / scale;
            starRankLabel.transform.localScale = labelScale;
        }

        /**
        * @brief レア度別での必要経験値を取得する
        */
        public static int GetExpOfLevel(int level, int rarity)
        {
            int requireExp = 0;
            MasterCardLevel masterLevel = MasterDataManager.instance.masterCardLevel;
            MasterCardLevel.CardLevel masterLevelData = masterLevel.Get(level);
            // An unknown level returns 0 required experience rather than failing.
            if ( masterLevelData != null )
            {
                // Rarities are collapsed to their base tier first, so Rare and Rare_Plus read the
                // same experience value.
                GameDefine.eCardRaritySimple cardRarity = GetSimpleRarityFromRarity((GameDefine.eCardRarity)rarity);
                requireExp = (int)masterLevelData.GetExp(cardRarity);
            }
            return requireExp;
        }

        public static GameDefine.eCardRaritySimple GetSimpleRarityFromRarity(GameDefine.eCardRarity rarity, bool isAllowOver = false)
        {
            GameDefine.eCardRaritySimple simpleRarity = GameDefine.eCardRaritySimple.Normal;

            switch (rarity)
            {
                case GameDefine.eCardRarity.Normal:
                case GameDefine.eCardRarity.Normal_Plus:
                    simpleRarity = GameDefine.eCardRaritySimple.Normal;
                    break;
                case GameDefine.eCardRarity.Rare:
                case GameDefine.eCardRarity.Rare_Plus:
                    simpleRarity = GameDefine.eCardRaritySimple.Rare;
                    break;
                case GameDefine.eCardRarity.SRare:
                case GameDefine.eCardRarity.SRare_Plus:
                    simpleRarity = GameDefine.eCardRaritySimple.SRare;
                    break;
                case GameDefine.eCardRarity.SSRare:
                case GameDefine.eCardRarity.SSRare_Plus:
                    simpleRarity = GameDefine.eCardRaritySimple.SSRare;
                    break;
                // Rarities outside the eight named ones normally map to Normal. With isAllowOver
                // they are halved and rounded up instead, so 9 and 10 both give 5, and the result
                // is cast to eCardRaritySimple with no range check.
                default:
                    if (isAllowOver)
                    {
                        simpleRarity = (GameDefine.eCardRaritySimple)Mathf.CeilToInt((int)rarity / 2f);
                    }
                    break;
            }

            return simpleRarity;
        }

        public static int GetNoPlusRarity(int rarity)
        {
            int ret = rarity;

            // Maps each base rarity and its plus form to 1, 3, 5 or 7 according to its tier; any
            // value outside the eight named rarities comes back unchanged.
            switch ((GameDefine.eCardRarity)rarity)
            {
                case GameDefine.eCardRarity.Normal:
                case GameDefine.eCardRarity.Normal_Plus:
                    ret = 1;
                    break;
                case GameDefine.eCardRarity.Rare:
                case GameDefine.eCardRarity.Rare_Plus:
                    ret = 3;
                    break;
                case GameDefine.eCardRarity.SRare:
                case GameDefine.eCardRarity.SRare_Plus:
                    ret = 5;
                    break;
                case GameDefine.eCardRarity.SSRare:
                case GameDefine.eCardRarity.SSRare_Plus:
                    ret = 7;
                    break;
            }

            return ret;
        }

        public static int CheckItemId(int itemId)
        {
            // The whole range from 60001 to 60099, both ends included, is folded into 60001; 60100
            // is left as it is.
            if (itemId >= 60001 && itemId <= 60099)
            {
                return 60001;
            }
            return itemId;
        }


        public static int GetGachaTicketNum(int baseId)
        {
            int ret = 0;

            WorkItemData itemData = WorkDataManager.instance.itemData;
            MasterGachaData gachaData = MasterDataManager.instance.masterGachaData;

            List<MasterGachaData.GachaData> list = gachaData.GetListWithBaseId(baseId);

            for (int i = 0; i < list.Count; i++)
            {
                // Entries are checked against baseId again and counted only when the player holds
                // that item id; their num fields are summed, so two held tickets with 3 and 2 give
                // 5.
                if ((int)(list[i].baseId) == baseId && itemData.dictionary.ContainsKey((int)(list[i].id)))
                {
                    ret += (int)itemData.dictionary[(int)(list[i].id)].num;
                }
            }

            return ret;
        }

        public static int GetGachaTicketIdByLimit(int baseId)
        {
            WorkItemData itemData = WorkDataManager.instance.itemData;
            MasterGachaData gachaData = MasterDataManager.instance.masterGachaData;
            List<MasterGachaData.GachaData> list = gachaData.GetListWithBaseId(baseId);

            // The starting threshold is the product 43,200,000. It is compared with useLimitDate
            // minus the server timestamp, so both have to be in the same unit, and the product is
            // 12 hours only if that unit is milliseconds. Each candidate found lowers the
            // threshold to its own remaining time, so the soonest to expire wins.
            long borderTime = 60L * 60 * 12 * 1000;
            int result = 0;
            int nolimitGachaId = 0;

            for (int i = 0; i < list.Count; i++)
            {
                if ((int)list[i].baseId != baseId || itemData.dictionary.ContainsKey((int)(list[i].id)) == false)
                {
                    continue;
                }

                // Tickets with a limit date of 0 or less are never candidates; the first such
                // ticket in list order is kept as a fallback.
                if ((long)itemData.dictionary[(int)(list[i].id)].useLimitDate > 0)
                {
                    // A ticket already past its limit gives a negative difference, which is below
                    // any threshold reached so far, so it is preferred over unexpired ones.
                    if ((long)itemData.dictionary[(int)(list[i].id)].useLimitDate - TimeUtil.GetServerTimeStamp() < borderTime)
                    {
                        borderTime = (long)itemData.dictionary[(int)(list[i].id)].useLimitDate - TimeUtil.GetServerTimeStamp();
                        result = (int)(list[i].id);
                    }
                }
                else if (nolimitGachaId == 0)
                {
                    nolimitGachaId = (int)(list[i].id);
                }
            }

            // When no limited ticket falls under the threshold, the first unlimited one is
            // returned, and when there is neither, the result is 0. For example, one limited
            // ticket whose remaining time is above the threshold plus one unlimited ticket gives
            // the unlimited ticket's id.
            if (result == 0 && nolimitGachaId != 0)
            {
                result = nolimitGachaId;
            }

            return result;
        }
            

        public static string ReplaceNewLine(string value)
        {
            // Turns the two-character sequence of a backslash and n, as stored in text data, into
            // a real newline; ReplaceDeleteNewLine below removes the same sequence instead.
            return value.Replace("\\n", "\n");
        }
        
        public static string ReplaceDeleteNewLine(string value)
        {
            return value.Replace("\\n", string.Empty);
        }
        
        /// <summary>
        /// Wraps text to about lineCharCount full-width characters per line and keeps the existing
        /// breaks. Each source line goes through ReplaceWrapSign, which repeatedly gets a widened
        /// length from getLineCharCount, moves the break back until it fits both
        /// forbidden-character classes, emits that line and removes it from the rest.
        /// </summary>
        public static string LineHeadWrap(string str, int lineCharCount)
        {
            RegexOptions regOption = RegexOptions.None;
            // Escaped newlines are expanded first, so the Split below sees them as real breaks.
            str = ReplaceNewLine(str);

            // 改行前の！！と！を空欄で分ける
            // ※使用場所がわからず、バグにつながる恐れがあるため、存在確認できた部分のみ変換している
            Regex regBang = new Regex(" ! !", regOption);
            // Spaced ASCII exclamation marks become full-width ones, so that each counts as one
            // character while wrapping; the last step turns them back.
            str = regBang.Replace(str, "！！");
            regBang = new Regex(" ! ", regOption);
            str = regBang.Replace(str, "！");
            
            // Taking index 0 of the one-character string gives the newline char that Split needs.
            // An empty input still gives one empty line, which passes through as an empty result.
            string[] originalLine = str.Split("\n"[0]);

            // Compiled once and reused to escape every line that is emitted.
            Regex escape = new Regex(REG_ESCAPE, regOption | RegexOptions.Compiled);

            // 関数

            // 行末改行を削除
            Func<string, string> removeLastLineBreak = (checkString) =>
            {
                // Removes a newline at the end of the string, so that neither the wrapped block
                // nor the final result ends with a break.
                string result = string.Empty;
                Regex regBr = new Regex("\n$", regOption);
                result = regBr.Replace(checkString, string.Empty);
                return result;
            };

			// 行に含まれる文字数を取得
			Func<string, int, int> getLineCharCount = (checkString, defaultLineCharCount) => {
                // A line shorter than the limit is returned at its own length without widening;
                // only a line that reaches the limit is measured further.
                int retLineCharCount = Math.Min(checkString.Length, defaultLineCharCount);

                if (retLineCharCount < defaultLineCharCount)
                {
                    return retLineCharCount;
                }
                
                Regex singleCharReg = new Regex(SINGLE_CHARACTERS, regOption);
                
                // Counts matched characters only within the first retLineCharCount characters. It
                // uses whichever pattern singleCharReg holds when called, so reassigning
                // singleCharReg below changes what it counts.
                Func<int> getPuctationsLength =  () =>
                {
                    int matchPuctationsLength = 0;
                    
                    // 含まれる特殊記号の数を取得
                    for (Match m = singleCharReg.Match(checkString, 0, retLineCharCount); m.Success; m = m.NextMatch())
                    {
                        matchPuctationsLength += m.Length;
                    }
                    
                    return matchPuctationsLength;
                };

                int targetLength = getPuctationsLength();
                // Punctuation counts as half a character, so the length grows by half their
                // number, rounded up. For example, a limit of 10 with 3 such marks among the first
                // 10 characters gives 10 + 2 = 12.
                retLineCharCount += Mathf.CeilToInt(targetLength / 2.0f);
                
                // Keeps the widened length within the string, so the prefix regexes below can
                // still match.
                if (retLineCharCount > checkString.Length)
                {
                    retLineCharCount = checkString.Length;
                }
                
                singleCharReg = new Regex(HALF_SINGLE_CHARACTERS, regOption);
                targetLength = getPuctationsLength();
                // Digits and letters then add a third of their count, rounded up, counted over the
                // prefix that was already widened. For example, 4 letters within those 12
                // characters add 2, giving 14, which is then clamped again.
                retLineCharCount += Mathf.CeilToInt(targetLength / 3.0f);
                
                if (retLineCharCount > checkString.Length)
                {
                    retLineCharCount = checkString.Length;
                }
                
                
                // The one-character cut for a full-width exclamation mark applies only when digits
                // or letters were found, and it looks at the whole remaining string, not just the
                // prefix.
                if (targetLength > 0)
                {
                    Regex bangReg = new Regex("！", regOption);
                    
                    // !は記号２文字扱いのため、ひとまわり小さくする
                    if (bangReg.IsMatch(checkString))
                    {
                        --retLineCharCount;
                    }
                }

                return retLineCharCount;
			};

            // 最終変換メソッド
            Func<string, string> ReplaceWrapSign = (checkString) =>
            {
                string retConvertString = string.Empty;
                // Each pass emits one line and removes it from checkString; the loop ends when
                // nothing is left.
                while (checkString != string.Empty)
                {
                    string targetChar = null;
                    
                    // 行の最大カウント
                    int maxLength = getLineCharCount(checkString, lineCharCount);
                    // Kept so that the original width can be restored if no acceptable break point
                    // turns up.
                    int defaultMaxLength = maxLength;
                    
                    // 禁則行頭文字が含まれていないかチェック
                    // TC462(禁則文字を含めて改行される)対策
                    for (; maxLength > 0; maxLength--)
                    {
                        // 禁則行頭文字が含まれている場合は一文字前だったら良いというチェック
                        targetChar = "^(.{" + maxLength + "}[" + TARGET_BEGIN_LINE_CHAR + "])(.*)";
                        // Rejects a break after maxLength characters when the character at index
                        // maxLength, which would start the next line, is in the begin-line class.
                        Regex endWordReg = new Regex(targetChar, regOption);

                        // 禁則行末文字が含まれているかチェック
                        targetChar = "^(.{" + (maxLength - 1) + "}[" + TARGET_END_LINE_CHAR + "])(.*)";
                        // Also rejects the break when the last character kept, at index maxLength
                        // - 1, is an opener. For example, with maxLength 5, a comma at index 5 or
                        // an opening bracket at index 4 makes the loop try 4 next.
                        Regex beginWordReg = new Regex(targetChar, regOption);

                        // 規定文字数が禁則行頭文字・禁則行末文字ではない条件
                        if (endWordReg.IsMatch(checkString) == false &&
                            beginWordReg.IsMatch(checkString) == false)
                        {
                            break;
                        }
                    }

                    // If every width down to 1 was rejected, the loop stops at 0 and the original
                    // width is used, so a forbidden break is accepted rather than emitting
                    // nothing.
                    if (maxLength <= 0)
                    {
                        maxLength = defaultMaxLength;
                    }

                    // 規定文字数で行に置換
                    targetChar = "^(.{" + maxLength + "})(.*)";
                    Regex reg = new Regex(targetChar, regOption);
                    // Inserts a newline after the first maxLength characters. When maxLength
                    // equals the length of the string, the second group is empty and the newline
                    // lands at the end.
                    checkString = reg.Replace(checkString, "$1\n$2");
                    
                    // 後の行は見ないようにスプリット
                    string[] divideString = checkString.Split("\n"[0]);
                    
                    // Each emitted line gets a trailing newline; the one after the final line is
                    // trimmed after the loop.
                    retConvertString += divideString[0] + (divideString[0].Contains("\n") ? string.Empty :  "\n");
                    
                    // 改行区切りで正規表現文字列を置換するので正規表現用に変換
                    divideString[0] = escape.Replace(divideString[0], "\\$1");
                    
                    // 今回分の改行部分削除
                    // 改行区切りで正規表現文字列を置換
                    Regex deleteRegLine = new Regex("^" + divideString[0] + "\n*", regOption);
                    // Removes the emitted text, and any newlines after it, from the front of the
                    // remaining string, leaving the rest for the next pass.
                    checkString = deleteRegLine.Replace(checkString, string.Empty);
                }
                // Drops the trailing newline of the last emitted line, so that the joining loop
                // below controls the separators.
                retConvertString = removeLastLineBreak(retConvertString);
                
                return retConvertString;
            };
            
            string build = string.Empty;
            
            int splitNum = originalLine.Length;
            for (int i = 0; i < splitNum; i++)
            {                
                string targetStr = originalLine[i];
                
                targetStr = ReplaceWrapSign(targetStr);
                // Each wrapped source line is joined back with a newline, so the original breaks,
                // empty lines included, survive.
                build = build + targetStr + "\n";
            }
            
            // 最後のNEWLINE削除
            build = removeLastLineBreak(build);
            
            // 改行前の！！と！を空欄で分ける
            regBang = new Regex("！！", regOption);
            // Turns the full-width marks back into the spaced ASCII form; any full-width
            // exclamation mark that was already in the input comes out in that spaced form too.
            build = regBang.Replace(build, " ! !");
            regBang = new Regex("！", regOption);
            build = regBang.Replace(build, " ! ");
            
            return build;
        }
        
        /// <summary>
        /// 所持量をカンマ区切りで取得
        /// </summary>
        public static string GetSeparateString(int value)
        {
            string result = string.Empty;
            
            //100万以上
            int three = value / 1000000;
            // Splits the value into millions, thousands and units by integer division. For
            // example, 1234567 gives 1,234,567 and 5007 gives 5,007. At a billion or more, the
            // millions part is written whole before the first comma, so 1234567890 gives
            // 1234,567,890.
            int two = (value % 1000000) / 1000;
            int one = value % 1000;
            
            if (three > 0)
            {
                result = three.ToString() + "," + two.ToString("000") + "," + one.ToString("000");
            }
            else if (two > 0)
            {
                result = two.ToString() + "," + one.ToString("000");
            }
            else
            {
                result = one.ToString();
            }
            
            return result;
        }
        
        public static void SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon type, MELVEFEN.Main.FlRoot flRoot)
        {
            MELVEFEN.Main.FlMotion motionObj = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlMotion>(flRoot, flRoot.gameObject, "MOT_fukidashi", false);
            
            // The balloon style is chosen by passing 0, 1 or 2 to SetMotionPause for Num, New and
            // NewReverse. Both New styles also hide the number dummy object, Num does not show it
            // again, and any other enum value changes nothing.
            switch (type)
            {
                case GameDefine.eFlashTypeFukidashiBalloon.Num:
                    motionObj.SetMotionPause(0);
                    break;
            
                case GameDefine.eFlashTypeFukidashiBalloon.New:
                    motionObj.SetMotionPause(1);
                    GameObject numObj = MELVEFEN.Main.Utility.FlUtility.Find(
                                                                            flRoot.gameObject,
                                                                            "OBJ_dum_num_00",
                                                                            false);
                    
                    // Hides the object named OBJ_dum_num_00, which is looked up under the root on
                    // each call.
                    numObj.SetActive(false);
                    break;
                    
                case GameDefine.eFlashTypeFukidashiBalloon.NewReverse:
                    motionObj.SetMotionPause(2);
                    GameObject numObj2 = MELVEFEN.Main.Utility.FlUtility.Find(
                                                                             flRoot.gameObject,
                                                                             "OBJ_dum_num_00",
                                                                             false);
                    
                    numObj2.SetActive(false);
                    break;
            }
        }
        
        public static void SetImagePosition(UITexture charaObj, MasterCardData.CardData cardData, Vector3 basePosition)
        {
            Vector3 setImagePosition = basePosition;
            
            MasterCardImagePosition masterMasterCardImagePosition = MasterDataManager.instance.masterCardImagePosition;
            MasterCardImagePosition.CardImagePosition masterCardImagePosition = masterMasterCardImagePosition.Get((int)cardData.id);
            
            if (masterCardImagePosition != null)
            {
                // The master offsets are multiplied by the texture's own local scale before they
                // are added to basePosition. For example, homePositionX 40 at a scale of 0.5 moves
                // x by 20. With no position row, the texture sits exactly at basePosition.
                setImagePosition.x += (int)masterCardImagePosition.homePositionX * charaObj.transform.localScale.x;
                setImagePosition.y += (int)masterCardImagePosition.homePositionY * charaObj.transform.localScale.y;
            }
            
            charaObj.transform.localPosition = setImagePosition;
        }
        
        public static void SetRotatePosition(UITexture charaObj, MasterCardData.CardData cardData, Vector3 basePosition)
        {
            Vector3 setImagePosition = basePosition;
            
            MasterCardImagePosition masterMasterCardImagePosition = MasterDataManager.instance.masterCardImagePosition;
            MasterCardImagePosition.CardImagePosition masterCardImagePosition = masterMasterCardImagePosition.Get((int)cardData.id);
            
            if (masterCardImagePosition != null)
            {
                // Only Y changes, and it takes the master's X offset times the Y scale. For
                // example, homePositionX 40 at a Y scale of 2 raises y by 80, while x stays at
                // basePosition.x.
                setImagePosition.y += (int)masterCardImagePosition.homePositionX * charaObj.transform.localScale.y;
            }
            
            charaObj.transform.localPosition = setImagePosition;
        }
        
        public static void RestrictWithinBounds(UIScrollView sv)
        {
            // In NGUI the three flags are instant, horizontal and vertical, so this corrects the
            // vertical axis only, with a spring rather than at once.
            sv.RestrictWithinBounds(false, false, true);
        }
        
        public static bool IsEnableStory(int storyDetailId)
        {
            // Checks each unlock condition in turn and returns false at the first that fails; a
            // condition whose value is 0 or less is skipped. Only a story that passes all of them
            // returns true.
            MasterStoryDetail.StoryDetail masterStoryDetail = MasterDataManager.instance.masterStoryDetail.Get(storyDetailId);
            
            if (masterStoryDetail == null)
            {
                return false;
            }
            
            // An unreleased story is closed whatever the other conditions say.
            if (!(bool)(masterStoryDetail.isRelease))
            {
                return false;
            }
            
            //プロデューサーランク開始でフィルター
            if (masterStoryDetail.openLevel > 0)
            {
                WorkUserData.UserData workUserData = WorkDataManager.instance.userData.userData;
                
                // The user's level has to be at least openLevel, so level 9 against an openLevel
                // of 10 returns false.
                if (workUserData.level < masterStoryDetail.openLevel)
                {
                    return false;
                }
            }
            
            //ライブクリア開始でフィルター
            if (masterStoryDetail.openLiveId > 0)
            {
                bool isClear = false;
                
                WorkLiveData workLiveData = WorkDataManager.instance.liveData;
                
                // A clear on any of the indexes 1 to 5 passed to GetIsClear is enough, and the
                // loop stops at the first one found.
                for (int i = 1; i < 6; i++)
                {
                    // ライブクリアしているか
                    if ((bool)(workLiveData.GetIsClear(masterStoryDetail.openLiveId, i)))
                    {
                        isClear = true;
                        break;
                    }
                }
                
                if (!isClear)
                {
                    return false;
                }
            }
            
            //アイドル開始でフィルター
            if (masterStoryDetail.openCardId > 0)
            {
                // A card id that is not in the master closes the story.
                MasterCardData.CardData masterCardStart = MasterDataManager.instance.masterCardData.Get(masterStoryDetail.openCardId);
                if (masterCardStart == null)
                {
                    return false;
                }
                WorkAlbumData workAlbumData = WorkDataManager.instance.albumData;
                
                // The album is checked for the card's evolutionId, not for the card id itself.
                if (!workAlbumData.dictionary.ContainsKey((int)(masterCardStart.evolutionId)))
                {
                    return false;
                }
            }
            
            //アピールストーリーのみのスタート条件チェック
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Memorial)
            {
                //キャラクターマスタ取得
                MasterStoryCategory.StoryCategory masterStoryCategory = MasterDataManager.instance.masterStoryCategory.Get((int)(masterStoryDetail.categoryId));
                // Memorial stories also need their category row; without it they are closed.
                if (masterStoryCategory == null)
                {
                    return false;
                }
                
                //持っているアイドルか
                WorkCharaData workCharaData = WorkDataManager.instance.charaData;
                // The category's character has to be in the player's character data before its
                // fans are read, so the indexer below only runs for a character that is present.
                if (!workCharaData.dictionary.ContainsKey((int)(masterStoryCategory.charaId)))
                {
                    return false;
                }
                //ファン数条件
                MasterMemorialStoryOpen.MemorialStoryOpen masterOpen = MasterDataManager.instance.masterMemorialStoryOpen.Get((int)masterStoryDetail.chapter);
                
                if (masterOpen == null)
                {
                    return false;
                }
                
                // Fans have to reach the chapter's openFanNum: with openFanNum 1000, 999 fans
                // returns false and 1000 returns true.
                if (masterOpen.openFanNum > workCharaData.dictionary[(int)(masterStoryCategory.charaId)].fan)
                {
                    return false;
                }
            }
            return true;
        }
        
        public static bool IsPrologueStory(int storyDetailId)
        {
            // Each of the three event story types is looked up in its own detail table under the
            // same storyDetailId. Any other type, or a missing row, gives false.
            MasterStoryDetail.StoryDetail masterStoryDetail = MasterDataManager.instance.masterStoryDetail.Get(storyDetailId);
            
            if (masterStoryDetail == null)
            {
                return false;
            }
            
            // アタポン
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Ataja)
            {
                MasterAtaponStoryDetail.AtaponStoryDetail data = MasterDataManager.instance.masterAtaponStoryDetail.Get(storyDetailId);
                
                if (data != null)
                {
                    if ((byte)data.type == MasterAtaponStoryDetail.EventStoryType.PROLOGUE)
                    {
                        return true;
                    }
                }
            }
            
            // メドレー
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Medley)
            {
                MasterMedleyStoryDetail.MedleyStoryDetail data = MasterDataManager.instance.masterMedleyStoryDetail.Get(storyDetailId);
                
                if (data != null)
                {
                    if ((byte)data.type == MasterMedleyStoryDetail.EventStoryType.PROLOGUE)
                    {
                        return true;
                    }
                }
            }
            
            // ツアー
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Tour)
            {
                MasterTourStoryDetail.TourStoryDetail data = MasterDataManager.instance.masterTourStoryDetail.Get(storyDetailId);
                
                if (data != null)
                {
                    if ((byte)data.type == MasterTourStoryDetail.EventStoryType.PROLOGUE)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
        
        public static bool IsEpilogueStory(int storyDetailId)
        {
            // Same structure as IsPrologueStory, comparing each event detail's type with EPILOGUE
            // instead.
            MasterStoryDetail.StoryDetail masterStoryDetail = MasterDataManager.instance.masterStoryDetail.Get(storyDetailId);
            
            if (masterStoryDetail == null)
            {
                return false;
            }
            
            // アタポン
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Ataja)
            {
                MasterAtaponStoryDetail.AtaponStoryDetail data = MasterDataManager.instance.masterAtaponStoryDetail.Get(storyDetailId);
                
                if (data != null)
                {
                    if ((byte)data.type == MasterAtaponStoryDetail.EventStoryType.EPILOGUE)
                    {
                        return true;
                    }
                }
            }
            
            // メドレー
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Medley)
            {
                MasterMedleyStoryDetail.MedleyStoryDetail data = MasterDataManager.instance.masterMedleyStoryDetail.Get(storyDetailId);
                
                if (data != null)
                {
                    if ((byte)data.type == MasterMedleyStoryDetail.EventStoryType.EPILOGUE)
                    {
                        return true;
                    }
                }
            }
            
            // ツアー
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Tour)
            {
                MasterTourStoryDetail.TourStoryDetail data = MasterDataManager.instance.masterTourStoryDetail.Get(storyDetailId);
                
                if (data != null)
                {
                    if ((byte)data.type == MasterTourStoryDetail.EventStoryType.EPILOGUE)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
        
        public static int GetEventIdFromStoryDetailId(int storyDetailId)
        {
            // Returns 0 whenever the story is missing, its type is not one of the three event
            // types, or its event detail row is missing.
            MasterStoryDetail.StoryDetail masterStoryDetail = MasterDataManager.instance.masterStoryDetail.Get(storyDetailId);
            
            if (masterStoryDetail == null)
            {
                return 0;
            }
            
            // アタポン
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Ataja)
            {
                MasterAtaponStoryDetail.AtaponStoryDetail data = MasterDataManager.instance.masterAtaponStoryDetail.Get(storyDetailId);
                
                if (data == null)
                {
                    return 0;
                }
                else
                {
                    return (int)data.eventId;
                }
            }
            
            // メドレー
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Medley)
            {
                MasterMedleyStoryDetail.MedleyStoryDetail data = MasterDataManager.instance.masterMedleyStoryDetail.Get(storyDetailId);
                
                if (data == null)
                {
                    return 0;
                }
                else
                {
                    return (int)data.eventId;
                }
            }
            
            // ツアー
            if ((int)masterStoryDetail.storyDetailType == (int)GameDefine.eStoryType.Event_Tour)
            {
                MasterTourStoryDetail.TourStoryDetail data = MasterDataManager.instance.masterTourStoryDetail.Get(storyDetailId);
                
                if (data == null)
                {
                    return 0;
                }
                else
                {
                    return (int)data.eventId;
                }
            }
            
            return 0;
        }
        
        public static bool IsPrologueItemOpen(int eventId)
        {
            // True only when the event id is in the story work data's list of events whose
            // prologue item is open.
            if (WorkDataManager.instance.storyData._itemOpenPrologueEventIdList.Contains(eventId))
            {
                return true;
            }
            return false;
        }
        
        public static int GetAnnounceAnimeId(StageSceneDefine.eViewId viewId)
        {
            int targetId = 0;

            if (viewId == StageSceneDefine.eViewId.Home)
            {
                int time = (int)LocalData.instance.announceData.announceTimeHome; // ホーム画面は別のサーバ時間が必要
                int priority = 0;
                // On Home, the active list for AnimType.None is scanned. An entry qualifies if it
                // is of Element type or started after the stored home time, and it must also have
                // a higher no than the one last stored for its own type.
                Dictionary<int, MasterAnnounceData.AnnounceData> list = MasterDataManager.instance.masterAnnounceData.GetActiveList(AnnounceDefine.AnimType.None);
                foreach (KeyValuePair<int, MasterAnnounceData.AnnounceData> announceData in list)
                {
                    int startDate = (int)TimeUtil.ToUnixTime((string)announceData.Value.startDate);
                    if (announceData.Value.type == (byte)AnnounceDefine.AnimType.Element || startDate > time)
                    {
                        // The strict comparison, with priority starting at 0, means that entries
                        // with a priority of 0 or less are never chosen, and on equal priority the
                        // first entry seen stays.
                        if (announceData.Value.priority > priority && announceData.Value.no > LocalData.instance.announceData.announceNo[(int)announceData.Value.type])
                        {
                            targetId = (int)announceData.Value.id;
                            priority = (int)announceData.Value.priority;
                        }
                    }
                }
            }
            else if (viewId == StageSceneDefine.eViewId.Gacha_Select || viewId == StageSceneDefine.eViewId.Room_Mine || viewId == StageSceneDefine.eViewId.Story_Select)
            {
                //カテゴリ取得
                AnnounceDefine.AnimType category = AnnounceDefine.AnimType.None;
                if (viewId == StageSceneDefine.eViewId.Gacha_Select)
                {
                    category = AnnounceDefine.AnimType.Gacha;
                }
                else if (viewId == StageSceneDefine.eViewId.Room_Mine)
                {
                    category = AnnounceDefine.AnimType.Room;
                }
                else if (viewId == StageSceneDefine.eViewId.Story_Select)
                {
                    category = AnnounceDefine.AnimType.Story;
                }
                //時間取得
                int time = (int)LocalData.instance.announceData.announceTime[(int)category];
                // The stored time and no are both read by the view's category index.
                int no = (int)LocalData.instance.announceData.announceNo[(int)category];
                int priority = 0;
                // For the gacha, room and story views, an entry has to pass three tests: a higher
                // no, a start after the stored time, and a priority above the best so far.
                Dictionary<int, MasterAnnounceData.AnnounceData> list = MasterDataManager.instance.masterAnnounceData.GetActiveList(category);
                foreach (KeyValuePair<int, MasterAnnounceData.AnnounceData> announceData in list)
                {
                    long startDate = TimeUtil.ToUnixTime((string)announceData.Value.startDate);
                    if (announceData.Value.no > no && startDate > time && announceData.Value.priority > priority)
                    {
                        targetId = (int)announceData.Value.id;
                        priority = (int)announceData.Value.priority;
                    }
                }
            }
            
            // Any other view always gives 0.
            return targetId;
        }
        
        public static int UpdateAnnounceData(StageSceneDefine.eViewId viewId, int targetId)
        {
            if (viewId == StageSceneDefine.eViewId.Home)
            {
                // Records that targetId has been shown, so a later GetAnnounceAnimeId no longer
                // picks it; an id not in the master changes nothing.
                MasterAnnounceData.AnnounceData data = MasterDataManager.instance.masterAnnounceData.Get(targetId);
                
                if (data != null)
                {
                    LocalData.AnnounceData localData = LocalData.instance.announceData;
                    // タイプ4（要素）以外の場合
                    if (data.type != (byte)AnnounceDefine.AnimType.Element)
                    {
                        //ホームメイン表示位置
                        int announceTimeHome = (int)TimeUtil.GetServerTimeStamp();
                        // Element-type entries skip this block, so on Home they update only their
                        // no and leave the home id and time as they were.
                        localData.announceIdHome = data.id;
                        localData.announceTimeHome = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)announceTimeHome;
                    }
                    // The no is stored under the entry's own type, and GetAnnounceAnimeId reads
                    // the same slot when it compares.
                    localData.announceNo[(int)data.type] = data.no;
                    localData.Save();
                }
            }
            else if (viewId == StageSceneDefine.eViewId.Gacha_Select || viewId == StageSceneDefine.eViewId.Room_Mine || viewId == StageSceneDefine.eViewId.Story_Select)
            {
                MasterAnnounceData.AnnounceData data = MasterDataManager.instance.masterAnnounceData.Get(targetId);
                if (data != null)
                {
                    LocalData.AnnounceData localData = LocalData.instance.announceData;
                    // The server time is cast to int before storage, matching the int comparisons
                    // in GetAnnounceAnimeId.
                    int now = (int)TimeUtil.GetServerTimeStamp();
                    localData.announceNo[(int)data.type] = data.no;
                    // This is stored by data.type, while GetAnnounceAnimeId reads by the view's
                    // category index, so the two meet only when the entry's type equals that
                    // category.
                    localData.announceTime[(int)data.type] = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)now;
                    localData.Save();
                }
            }
            
            // targetId comes back unchanged whether or not an entry was found and stored.
            return targetId;
        }
        
        public static int GetUnitMaxNum()
        {
            // Gives 18 when GameDefine.UNIT_ADD_ENABLE is set and 9 otherwise.
            if (GameDefine.UNIT_ADD_ENABLE)
            {
                return 18;
            }
            return 9;
        }
        
		public static string encryptoStr(string targetStr, string password)
        {
            string iv = "YOUR_32_CHARACTER_IV_PLACEHOLDER";

            // Uses Rijndael with a 256-bit block, which is wider than the fixed 128-bit block of
            // standard AES, in CBC mode with PKCS7 padding; the output holds the ciphertext alone,
            // encoded as Base64.
            System.Security.Cryptography.RijndaelManaged rij = new System.Security.Cryptography.RijndaelManaged();
            rij.KeySize = 256;
            rij.BlockSize = 256;
            rij.Mode = System.Security.Cryptography.CipherMode.CBC;
            rij.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            // The key is the password's UTF-8 bytes as given. CreateEncryptor accepts only 16, 24
            // or 32 key bytes and needs a 32-byte IV to match the block size; any other size
            // throws CryptographicException.
            byte[] pass = System.Text.Encoding.UTF8.GetBytes(password);
            byte[] vec = System.Text.Encoding.UTF8.GetBytes(iv);

            System.Security.Cryptography.ICryptoTransform cryptor = rij.CreateEncryptor(pass, vec);
            
            System.IO.MemoryStream msOut = new System.IO.MemoryStream();

            // 暗号化
            System.Security.Cryptography.CryptoStream csOut = new System.Security.Cryptography.CryptoStream(msOut, cryptor, System.Security.Cryptography.CryptoStreamMode.Write);
            byte[] data = System.Text.Encoding.UTF8.GetBytes(targetStr);
            csOut.Write(data, 0, data.Length);
            // FlushFinalBlock writes the padded last block into msOut; without it the output would
            // lack its final block.
            csOut.FlushFinalBlock();

            // 暗号化データ
            byte[] encryptData = msOut.ToArray();

            // 文字列にしたデータ
            string str_aes = System.Convert.ToBase64String(encryptData);

            return str_aes;
        }
        
		public static float GetPercent(int value)
        {
			// Drops the last decimal digit, then divides by 100. For example, 1234 gives
			// floor(123.4) = 123 and then 1.23. Negative values floor away from zero, so -15 gives
			// -2 and then -0.02.
			float intValue = Mathf.Floor(value * 0.1f);

			return intValue / 100.0f;
        }
        
        // コンバータで求めた補正値を使ってfloatから整数に変換
        public static int GetCeilToIntValue(float baseValue)
        {
            // Only the first decimal digit is checked, so 2.05 stays 2 while 2.5 becomes 3.
            // Casting truncates toward zero, so a negative fraction never moves the result: -2.5
            // gives -2.
            int intValue = (int)baseValue;
            int decimalValue = (int)(baseValue * 10) % 10;
            
            // 小数値が存在すれば+1
            if (decimalValue > 0)
            {
                ++intValue;
            }
            
            return intValue;
        }
        
        public static void SetStampIconSize(UITexture texture = null)
        {
            // A null texture, which is also the default argument, does nothing.
            if (texture == null)
            {
                return;
            }
            
            texture.width = STAMP_ICON_SIZE;
            texture.height = STAMP_ICON_SIZE;
        }

        /// <summary>
        /// Changes the layer with all its children.
        /// </summary>
        public static void ChangeLayerWithAllChildren(GameObject rootObject, int layer)
        {
            // A null root is ignored. Otherwise the root is set first and then each object that
            // GameObjectExtensions.GetChildren returns with its flag set to true.
            if (rootObject == null)
            {
                return;
            }
            
            rootObject.layer = layer;
            
            // The layer is assigned to each object in the returned array, in order.
            GameObject[] childrens = GameObjectExtensions.GetChildren(rootObject, true);
            
            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i].layer = layer;
            }
        }
    }
}
