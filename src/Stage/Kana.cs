/*
 * Static Japanese kana helpers: counting or keeping only hiragana and full-width katakana,
 * shifting hiragana to katakana, and mapping full-width katakana to half-width forms.
 * HiraganaToHankatakana chains the last two. Every method reads the string through ToCharArray, so
 * a null argument throws, and an empty one gives 0 or an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Stage
{
	public class Kana : MonoBehaviour
	{
		/// <summary>
		/// Counts hiragana from U+3041 up to U+3095 and katakana from U+30A1 up to U+30F5. The
		/// upper bounds are exclusive, so ゖ, ヶ and the long mark ー are not counted. "あア1" gives 2.
		/// </summary>
		public static int CheckHiraganaKatakanaCount(string str)
		{
			int num = 0;
			foreach (char c in str.ToCharArray())
			{
				if ('\u3041' <= c && c < 'ゖ')
				{
					num++;
				}
				else if ('ァ' <= c && c < 'ヶ')
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// "が" becomes "ガ" and then "ｶﾞ", so the output can be longer than the input.
		/// </summary>
		public static string HiraganaToHankatakana(string str)
		{
			string katakana = Kana.HiraganaToKatakana(str);
			return Kana.ZenkatakanaToHankatakana(katakana);
		}

		/// <summary>
		/// Keeps, in order, only characters in the same two ranges as CheckHiraganaKatakanaCount.
		/// "ひら1ガ" gives "ひらガ".
		/// </summary>
		public static string ExcludeNotHiraganaKatakana(string str)
		{
			List<char> sourceChars = new List<char>(str.ToCharArray());
			List<char> kanaChars = new List<char>();
			for (int i = 0; i < sourceChars.Count; i++)
			{
				char c = sourceChars[i];
				if ('\u3041' <= c && c < 'ゖ')
				{
					kanaChars.Add(c);
				}
				else if ('ァ' <= c && c < 'ヶ')
				{
					kanaChars.Add(c);
				}
			}
			return new string(kanaChars.ToArray());
		}

		/// <summary>
		/// The hiragana and katakana blocks are 96 code points apart, so adding 96 maps each
		/// hiragana to its katakana, for example U+3042 あ to U+30A2 ア. Other characters are kept as
		/// they are.
		/// </summary>
		public static string HiraganaToKatakana(string str)
		{
			List<char> list = new List<char>(str.ToCharArray());
			for (int i = 0; i < list.Count; i++)
			{
				char c = list[i];
				if ('\u3041' <= c && c < 'ゖ')
				{
					list[i] = (char)((int)c + 96);
				}
			}
			return new string(list.ToArray());
		}

		/// <summary>
		/// Converts each character on its own and appends the result, so voiced kana produce two
		/// characters.
		/// </summary>
		public static string ZenkatakanaToHankatakana(string str)
		{
			List<char> list = new List<char>(str.ToCharArray());
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < list.Count; i++)
			{
				char zenkakuChar = list[i];
				stringBuilder.Append(Kana.ConvertToHankakuKanaChar(zenkakuChar));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Voiced and semi-voiced katakana map to a half-width base kana followed by a separate ﾞ
		/// or ﾟ mark. Characters without a case, such as hiragana, ヰ or ヵ, come back unchanged.
		/// </summary>
		private static string ConvertToHankakuKanaChar(char zenkakuChar)
		{
			switch (zenkakuChar)
			{
			case 'ァ':
				return "ｧ";
			case 'ィ':
				return "ｨ";
			case 'ゥ':
				return "ｩ";
			case 'ェ':
				return "ｪ";
			case 'ォ':
				return "ｫ";
			case 'ー':
				return "ｰ";
			case 'ア':
				return "ｱ";
			case 'イ':
				return "ｲ";
			case 'ウ':
				return "ｳ";
			case 'エ':
				return "ｴ";
			case 'オ':
				return "ｵ";
			case 'カ':
				return "ｶ";
			case 'キ':
				return "ｷ";
			case 'ク':
				return "ｸ";
			case 'ケ':
				return "ｹ";
			case 'コ':
				return "ｺ";
			case 'ガ':
				return "ｶﾞ";
			case 'ギ':
				return "ｷﾞ";
			case 'グ':
				return "ｸﾞ";
			case 'ゲ':
				return "ｹﾞ";
			case 'ゴ':
				return "ｺﾞ";
			case 'サ':
				return "ｻ";
			case 'シ':
				return "ｼ";
			case 'ス':
				return "ｽ";
			case 'セ':
				return "ｾ";
			case 'ソ':
				return "ｿ";
			case 'ザ':
				return "ｻﾞ";
			case 'ジ':
				return "ｼﾞ";
			case 'ズ':
				return "ｽﾞ";
			case 'ゼ':
				return "ｾﾞ";
			case 'ゾ':
				return "ｿﾞ";
			case 'タ':
				return "ﾀ";
			case 'チ':
				return "ﾁ";
			case 'ツ':
				return "ﾂ";
			case 'テ':
				return "ﾃ";
			case 'ト':
				return "ﾄ";
			case 'ダ':
				return "ﾀﾞ";
			case 'ヂ':
				return "ﾁﾞ";
			case 'ヅ':
				return "ﾂﾞ";
			case 'デ':
				return "ﾃﾞ";
			case 'ド':
				return "ﾄﾞ";
			case 'ナ':
				return "ﾅ";
			case 'ニ':
				return "ﾆ";
			case 'ヌ':
				return "ﾇ";
			case 'ネ':
				return "ﾈ";
			case 'ノ':
				return "ﾉ";
			case 'ハ':
				return "ﾊ";
			case 'ヒ':
				return "ﾋ";
			case 'フ':
				return "ﾌ";
			case 'ヘ':
				return "ﾍ";
			case 'ホ':
				return "ﾎ";
			case 'バ':
				return "ﾊﾞ";
			case 'ビ':
				return "ﾋﾞ";
			case 'ブ':
				return "ﾌﾞ";
			case 'ベ':
				return "ﾍﾞ";
			case 'ボ':
				return "ﾎﾞ";
			case 'パ':
				return "ﾊﾟ";
			case 'ピ':
				return "ﾋﾟ";
			case 'プ':
				return "ﾌﾟ";
			case 'ペ':
				return "ﾍﾟ";
			case 'ポ':
				return "ﾎﾟ";
			case 'マ':
				return "ﾏ";
			case 'ミ':
				return "ﾐ";
			case 'ム':
				return "ﾑ";
			case 'メ':
				return "ﾒ";
			case 'モ':
				return "ﾓ";
			case 'ヤ':
				return "ﾔ";
			case 'ユ':
				return "ﾕ";
			case 'ヨ':
				return "ﾖ";
			case 'ラ':
				return "ﾗ";
			case 'リ':
				return "ﾘ";
			case 'ル':
				return "ﾙ";
			case 'レ':
				return "ﾚ";
			case 'ロ':
				return "ﾛ";
			case 'ワ':
				return "ﾜ";
			case 'ヲ':
				return "ｦ";
			case 'ン':
				return "ﾝ";
			case 'ッ':
				return "ｯ";
			case 'ャ':
				return "ｬ";
			case 'ュ':
				return "ｭ";
			case 'ョ':
				return "ｮ";
			case 'ヴ':
				return "ｳﾞ";
			default:
				return zenkakuChar.ToString();
			}
		}
	}
}
