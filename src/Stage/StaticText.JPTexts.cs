/*
 * Holds the Japanese on-screen text as compile-time string constants in the nested partial class
 * StaticText.JP, grouped under banner comments by feature (album, download, common, dress shop,
 * exchange, colleagues, gacha, gallery, help, idols, items, live, menus, name cards, rooms, server
 * errors, settings, shop, story and system). There is no logic, shared state or required call
 * order: each key is read directly by name. Many values are .NET composite-format templates whose
 * {0}, {1}… slots take arguments in order, some with format specifiers such as {0:f2} or {0:#,0},
 * and many embed bracketed markup tags closed by [-]. Because the members are const rather than
 * static readonly, their text is copied into every compiled reference, so edits only take effect
 * after rebuilding whatever reads them. Several keys hold identical text yet stay independent, so
 * changing one never changes another.
 */
using UnityEngine;

#pragma warning disable
namespace Stage {
	public partial class StaticText
	{
		public partial class JP
		{
			//----------------
			// アルバム
			//----------------
			public const string Album0001 = "アルバム";
			/// <summary>
			/// The same text is held by Gallery0015 and Idle0023. Each key owns its own literal, so
			/// rewording this one leaves those screens unchanged; to change all three, edit every
			/// key.
			/// </summary>
			public const string Album0002 = "タップで詳細が確認できます";
			public const string Album0003 = "アイドル検索";
			public const string Album0004 = "登録済";
			public const string Album0005 = "全て";
			/// <summary>
			/// This is the single full-width Latin letter U+FF53, not ASCII 's'. An ordinal string
			/// comparison against ASCII input never matches it, and it renders at the width of a
			/// Japanese character.
			/// </summary>
			public const string Album0006 = "ｓ";
			public const string Album0007 = "タイプ";
			public const string Album0008 = "親愛度";
			public const string Album0009 = "ボイス";
			public const string Album0010 = "未達成";
			public const string Album0011 = "ボイスあり";
			public const string Album0012 = "アイドル名";
			public const string Album0013 = "ステータス";
			public const string Album0014 = "プロフィール";
			public const string Album0015 = "アイドル名を入力してください";
			/// <summary>
			/// The two-character minimum and the note that hiragana input works exist only as prose
			/// here; no constant stores the limit as a number. If the real limit changes, this text
			/// and Album0026 both state it and need the same edit. An ASCII space sits after the
			/// first 。 and is part of the value.
			/// </summary>
			public const string Album0016 = "2文字以上入力してください。 ひらがな検索も可能です";
			public const string Album0017 = "スリーサイズ";
			public const string Album0018 = "身長";
			public const string Album0019 = "年齢";
			public const string Album0020 = "誕生日";
			public const string Album0021 = "血液型";
			public const string Album0022 = "B";
			public const string Album0023 = "W";
			public const string Album0024 = "H";
			public const string Album0025 = "ステータス検索";
			public const string Album0026 = "有効な文字が2文字以上ありません";
			public const string Album0027 = "対象のアイドルはいません";
			public const string Album0028 = "アイドル名検索";
			public const string Album0029 = "プロフィール検索";
			public const string Album0030 = "親愛度演出を見る";
			/// <summary>
			/// One \n splits the text into exactly two lines. The break is literal, so the
			/// displayed wrap does not depend on the label's width.
			/// </summary>
			public const string Album0031 = "LIVEで親愛度を上げ、一定に達すると\n親愛度演出を見ることができます";
			/// <summary>
			/// ① and ② are the circled digits U+2460 and U+2461, not ASCII digits followed by a
			/// symbol. Gallery0033 and Gallery0034 repeat the same pair as separate keys.
			/// </summary>
			public const string Album0032 = "親愛度①";
			public const string Album0033 = "親愛度②";
			public const string Album0034 = "達成";
			public const string Album0035 = "見る";

			//----------------
			// アセットダウンロード
			//----------------
			public const string AssetDownload0001 = "最新情報";
			public const string AssetDownload0002 = "データダウンロード中";
			public const string AssetDownload0003 = "※3G回線でダウンロードすると、時間がかかる場合がございます。Wi-Fi環境でのダウンロードをお勧めします";
			/// <summary>
			/// With one slot and a literal percent sign, an argument of 42 gives "42%". A double
			/// such as 42.5 prints as "42.5" because no precision specifier is given, so the value
			/// passed in decides any rounding.
			/// </summary>
			public const string AssetDownload0004 = "{0}%";
			/// <summary>
			/// AssetDownload0005 through AssetDownload0015 form an eleven-label sequence. Each of
			/// the three twelve-entry blocks that follow begins with a name and then gives one
			/// value per label in this same order. Reordering the labels without reordering every
			/// block would pair values with the wrong labels.
			/// </summary>
			public const string AssetDownload0005 = "身長";
			public const string AssetDownload0006 = "年齢";
			public const string AssetDownload0007 = "体重";
			public const string AssetDownload0008 = "誕生日";
			public const string AssetDownload0009 = "血液型";
			public const string AssetDownload0010 = "利き手";
			public const string AssetDownload0011 = "スリーサイズ";
			public const string AssetDownload0012 = "星座";
			public const string AssetDownload0013 = "出身地";
			public const string AssetDownload0014 = "趣味";
			public const string AssetDownload0015 = "CV";
			/// <summary>
			/// Starts the first profile block. Its values carry their units inside the text ("cm",
			/// "歳", "kg", "型") instead of using the Common0100–Common0102 templates, so no number
			/// is formatted here and changing a unit means editing the literal itself.
			/// </summary>
			public const string AssetDownload0016 = "島村卯月";
			public const string AssetDownload0017 = "159cm";
			public const string AssetDownload0018 = "17歳";
			public const string AssetDownload0019 = "45kg";
			public const string AssetDownload0020 = "4月24日";
			public const string AssetDownload0021 = "O型";
			public const string AssetDownload0022 = "右";
			public const string AssetDownload0023 = "83/59/87";
			public const string AssetDownload0024 = "牡牛座";
			public const string AssetDownload0025 = "東京";
			public const string AssetDownload0026 = "友達と長電話";
			public const string AssetDownload0027 = "大橋彩香";
			/// <summary>
			/// Starts the second twelve-entry block. It follows the label order of
			/// AssetDownload0005–0015 exactly like the first block.
			/// </summary>
			public const string AssetDownload0028 = "渋谷凛";
			public const string AssetDownload0029 = "165cm";
			public const string AssetDownload0030 = "15歳";
			public const string AssetDownload0031 = "44kg";
			public const string AssetDownload0032 = "8月10日";
			public const string AssetDownload0033 = "B型";
			public const string AssetDownload0034 = "右";
			public const string AssetDownload0035 = "80/56/81";
			public const string AssetDownload0036 = "獅子座";
			public const string AssetDownload0037 = "東京";
			public const string AssetDownload0038 = "犬の散歩";
			public const string AssetDownload0039 = "福原綾香";
			/// <summary>
			/// Starts the third and final profile block, with the same twelve-entry layout and
			/// label order as the two before it.
			/// </summary>
			public const string AssetDownload0040 = "本田未央";
			public const string AssetDownload0041 = "161cm";
			public const string AssetDownload0042 = "15歳";
			public const string AssetDownload0043 = "46kg";
			public const string AssetDownload0044 = "12月1日";
			public const string AssetDownload0045 = "B型";
			public const string AssetDownload0046 = "右";
			public const string AssetDownload0047 = "84/58/87";
			public const string AssetDownload0048 = "射手座";
			public const string AssetDownload0049 = "千葉";
			public const string AssetDownload0050 = "ショッピング";
			public const string AssetDownload0051 = "原紗友里";

			//----------------
			// コモン
			//----------------
			public const string Common0001 = "はい";
			public const string Common0002 = "いいえ";
			public const string Common0003 = "決定";
			public const string Common0004 = "キャンセル";
			public const string Common0005 = "クリア";
			public const string Common0006 = "OK";
			public const string Common0007 = "閉じる";
			public const string Common0008 = "戻る";
			public const string Common0009 = "マニーが足りません";
			public const string Common0010 = "スタージュエルが足りません";
			public const string Common0011 = "全タイプ";
			public const string Common0012 = "キュート";
			public const string Common0013 = "クール";
			public const string Common0014 = "パッション";
			/// <summary>
			/// Common0029 holds this identical text. Both are separate constants, so a screen that
			/// reads one key is unaffected by edits to the other.
			/// </summary>
			public const string Common0015 = "ライフ";
			public const string Common0016 = "ボーカル";
			public const string Common0017 = "ビジュアル";
			public const string Common0018 = "ダンス";
			public const string Common0019 = "入手順";
			public const string Common0020 = "お気に入り";
			public const string Common0021 = "レベル";
			public const string Common0022 = "レベル順";
			public const string Common0023 = "親愛度";
			public const string Common0024 = "親愛度高い順";
			public const string Common0025 = "図鑑番号";
			public const string Common0026 = "コスト高い順";
			public const string Common0027 = "レア度";
			public const string Common0028 = "レア度高い順";
			public const string Common0029 = "ライフ";
			public const string Common0030 = "総アピール値";
			public const string Common0031 = "最適化する楽曲タイプ";
			public const string Common0032 = "優先するステータス";
			/// <summary>
			/// Common0033–Common0038 are single-slot unit suffix templates for year, month, day,
			/// hour, minute and second. For example, 3 formatted here gives "3年". Because each
			/// holds one unit, a span of 1 hour 5 minutes takes two of them joined: Common0036 with
			/// 1 and Common0037 with 5 give "1時間5分".
			/// </summary>
			public const string Common0033 = "{0}年";
			public const string Common0034 = "{0}月";
			public const string Common0035 = "{0}日";
			public const string Common0036 = "{0}時間";
			public const string Common0037 = "{0}分";
			public const string Common0038 = "{0}秒";
			public const string Common0039 = "降順";
			public const string Common0040 = "昇順";
			public const string Common0041 = "並べ替え";
			public const string Common0042 = "タイプ";
			public const string Common0043 = "表示順";
			public const string Common0044 = "スタミナ回復";
			public const string Common0045 = "スタミナ回復しました";
			public const string Common0046 = "スタージュエル購入";
			public const string Common0047 = "スタージュエルを購入しました";
			public const string Common0048 = "所属上限解放";
			public const string Common0049 = "所属上限を解放しました";
			public const string Common0050 = "これ以上所属上限を解放できません"; // maxのケース
			public const string Common0051 = "配布スタージュエルから先に消費されます";
			public const string Common0052 = "獲得EXP";
			public const string Common0053 = "獲得マニー";
			public const string Common0054 = "ゲームを終了しますか？";
			public const string Common0055 = "よろしいですか？";
			/// <summary>
			/// The parentheses are outside the tag and the plus sign is literal inside it. An
			/// argument of 5 gives "([3DA1FF]+5[-])". A negative argument such as -5 would give
			/// "+-5", because the template always adds the plus sign.
			/// </summary>
			public const string Common0056 = "([3DA1FF]+{0}[-])";
			/// <summary>
			/// The counter 個 sits inside the tagged run here, so the number and counter share one
			/// tag. Common0143 uses the same tag but places 個 after [-], leaving the counter
			/// outside it; the two keys are not interchangeable.
			/// </summary>
			public const string Common0057 = "[E13939]{0}個[-]";
			public const string Common0058 = "DEBUT";
			public const string Common0059 = "REGULAR";
			public const string Common0060 = "PRO";
			public const string Common0061 = "MASTER";
			/// <summary>
			/// The number is tagged and the unit follows as plain text. There is no grouping
			/// specifier, so 1000 prints as "1000". Compare LiveResult0022, whose {0:#,0} inserts
			/// the culture's group separator.
			/// </summary>
			public const string Common0062 = "[D33D98]{0}[-]マニー";
			/// <summary>
			/// Common0063–Common0066 are relative-time templates; 5 here gives "5分前". None of them
			/// picks its own unit, so choosing minutes, hours, days or years rests on whichever key
			/// is formatted. Friend0070–Friend0073 hold the same four texts as separate keys.
			/// </summary>
			public const string Common0063 = "{0}分前";
			public const string Common0064 = "{0}時間前";
			public const string Common0065 = "{0}日前";
			public const string Common0066 = "{0}年前";
			public const string Common0067 = "ログイン";
			public const string Common0068 = "登録日時";
			public const string Common0069 = "PRP";
			public const string Common0070 = "MAX";
			public const string Common0071 = "あと";
			public const string Common0072 = "なし";
			public const string Common0073 = "{0}マニー";
			/// <summary>
			/// One slot directly after the ASCII "Lv" with no space: 20 gives "プロデューサーLv20以上".
			/// </summary>
			public const string Common0074 = "プロデューサーLv{0}以上";
			/// <summary>
			/// Two slots whose order matters, with a line break between them. Arguments ("A",
			/// "PRO") give "Aの", a newline, then "PRO以上クリア". Swapping the arguments puts the level
			/// word in the first line.
			/// </summary>
			public const string Common0075 = "{0}の\n{1}以上クリア";
			public const string Common0076 = "[3DA1FF]{0}[-]個";
			public const string Common0077 = "{0}個";
			/// <summary>
			/// Two slots, each wrapped in its own tag; the parentheses and plus sign are untagged
			/// literals around the second. Arguments (120, 15) give
			/// "[3DA1FF]120[-]([3DA1FF]+15[-])".
			/// </summary>
			public const string Common0078 = "[3DA1FF]{0}[-]([3DA1FF]+{1}[-])";
			public const string Common0079 = "[D33D98]{0}[-]個";
			/// <summary>
			/// A bare two-slot ratio: (3, 10) gives "3/10". Gallery0003, LiveResult0024, Room0201
			/// and Story0072 hold the same template under their own keys.
			/// </summary>
			public const string Common0080 = "{0}/{1}";
			public const string Common0081 = "新しい順";
			public const string Common0082 = "古い順";
			public const string Common0083 = "ライフ降順";
			public const string Common0084 = "総アピール値降順";
			public const string Common0085 = "ボーカル降順";
			public const string Common0086 = "ビジュアル降順";
			public const string Common0087 = "ダンス降順";
			public const string Common0088 = "設定なし";
			public const string Common0089 = "獲得Exp";
			public const string Common0090 = "スターランク";
			public const string Common0091 = "移籍マニー";
			public const string Common0092 = "次へ";
			public const string Common0093 = "低";
			public const string Common0094 = "中";
			public const string Common0095 = "高";
			public const string Common0096 = "超高";
			public const string Common0097 = "プロデューサーLvが足りません";
			public const string Common0098 = "ネットワークエラー";
			/// <summary>
			/// One \n splits the text into two fixed lines.
			/// </summary>
			public const string Common0099 = "通信状態の良いところで\n再度お試しください";
			/// <summary>
			/// Common0100–Common0102 append a unit to one slot: 159 gives "159cm", 45 gives "45kg"
			/// and 17 gives "17歳". No precision is set, so a fractional value such as 45.5 prints
			/// in full.
			/// </summary>
			public const string Common0100 = "{0}cm";
			public const string Common0101 = "{0}kg";
			public const string Common0102 = "{0}歳";
			/// <summary>
			/// This has no slot; it is a bare suffix. Any text needing it must be concatenated, for
			/// example "A" followed by this value gives "A型".
			/// </summary>
			public const string Common0103 = "型";
			public const string Common0104 = "確認画面";
			public const string Common0105 = "タイトルへ戻りますか？";
			public const string Common0106 = "検索";
			/// <summary>
			/// The ASCII space between 購 and 入 is part of the value, as is the space in Common0112.
			/// Together with the \n, the button text takes a fixed two-line shape; removing the
			/// space changes its width.
			/// </summary>
			public const string Common0107 = "スタージュエル\n購 入";
			public const string Common0108 = "LIVEへ";
			public const string Common0109 = "変更する";
			public const string Common0110 = "使う";
			public const string Common0111 = "アイテム\n使用";
			public const string Common0112 = "スタージュエル\n使 用";
			public const string Common0113 = "ガシャを\n引く";
			public const string Common0114 = "登録";
			public const string Common0115 = "続けて使う";
			public const string Common0116 = "リトライ";
			public const string Common0117 = "諦める";
			public const string Common0118 = "ホームへ";
			public const string Common0119 = "タイトルへ";
			public const string Common0120 = "同意しない";
			public const string Common0121 = "同意する";
			public const string Common0122 = "アプリ終了";
			public const string Common0123 = "公式サイトへ";
			public const string Common0124 = "保護";
			/// <summary>
			/// The ASCII digits "50" make this a different string from Story0068, which spells the
			/// same idea in kanji; the two keys are unrelated constants.
			/// </summary>
			public const string Common0125 = "50音";
			public const string Common0126 = "スタミナが全回復しました";
			public const string Common0127 = "{0}の\nLvアップを完了できます";
			/// <summary>
			/// Common0129 holds exactly the same one-slot template. Both take a single name
			/// argument: "A" gives "Aが", a newline, then the rest.
			/// </summary>
			public const string Common0128 = "{0}が\nいっぱいになりました";
			public const string Common0129 = "{0}が\nいっぱいになりました";
			public const string Common0130 = "更新情報";
			public const string Common0131 = "開催情報";
			public const string Common0132 = "不具合情報";
			public const string Common0133 = "ブラウザを立ち上げて専用Webサイトに遷移してもよろしいですか？";
			public const string Common0134 = "エラー";
			public const string Common0135 = "個";
			public const string Common0136 = "枚";
			public const string Common0137 = "キャッシュクリア";
			/// <summary>
			/// Six line feeds give seven lines, two of them blank, so the text shows as three
			/// paragraphs. Any box displaying it needs room for that height or must scroll.
			/// </summary>
			public const string Common0138 = "キャッシュデータを削除すると動作が軽くなることがあります。\nプレイ中のゲームデータは削除されません。\n\nキャッシュクリア後は、再度データをダウンロードします。\n通信状況により、ダウンロードに時間がかかる場合があります。\n\nキャッシュデータをクリアしてもよろしいですか？";
			public const string Common0139 = "キャッシュをクリアしました";
			public const string Common0140 = "アプリ終了確認";
			public const string Common0141 = "アプリを終了してもよろしいですか？";
			public const string Common0142 = "コミュへ";
			public const string Common0143 = "[E13939]{0}[-]個";
			/// <summary>
			/// Uses a capital "V" in "Ver", while LiveSelect0066 and LiveSelect0117 use lowercase
			/// "ver". The keys are distinct, and ordinal comparisons between them are
			/// case-sensitive.
			/// </summary>
			public const string Common0144 = "ソロVer";
			public const string Common0145 = "設定する";
			public const string Common0146 = "後で";
			public const string Common0147 = "スターランク降順";
			public const string Common0148 = "ウェブサイト";
			public const string Common0149 = "楽曲解放の方法";
			public const string Common0150 = "このアカウントは制限されています";
			public const string Common0151 = "イベント予告";
			public const string Common0152 = "トレチケタイムが始まりました";
			public const string Common0153 = "予告1再生";
			public const string Common0154 = "予告2再生";
			/// <summary>
			/// The plus sign is ordinary text, not a format item; only braces have meaning in
			/// composite formatting, so this string is safe to pass as a format.
			/// </summary>
			public const string Common0155 = "MASTER+";
			public const string Common0156 = "交換";
			public const string Common0157 = "スカウト";
			public const string Common0158 = "イベント\nLIVEへ";
			public const string Common0159 = "イベント\nTOPへ";
			public const string Common0160 = "確認";
			public const string Common0161 = "ノーマル";
			public const string Common0162 = "レア";
			public const string Common0163 = "Sレア";
			public const string Common0164 = "SSレア";
			public const string Common0165 = "全レア度";
			public const string Common0166 = "タイプ";
			public const string Common0167 = "対象のアイドルが存在しません";
			/// <summary>
			/// Common0168–Common0172 share one structure, a single slot inside one tag, and differ
			/// only in the six hex characters of the tag. Each one formatted with 7 gives
			/// "[tag]7[-]".
			/// </summary>
			public const string Common0168 = "[D33D98]{0}[-]";
			public const string Common0169 = "[FF7A7A]{0}[-]";
			public const string Common0170 = "[3DA1FE]{0}[-]";
			public const string Common0171 = "[E13939]{0}[-]";
			public const string Common0172 = "[2D2D2D]{0}[-]";
			public const string Common0173 = "所持マニー";
			public const string Common0174 = "送信";

			//----------------
			// ドレスショップ
			//----------------
			public const string DressShop001 = "ドレスショップ";
			public const string DressShop002 = "衣装を購入できます";
			public const string DressShop003 = "購入できる衣装はありません。";
			public const string DressShop004 = "購入済みの衣装はありません。";
			public const string DressShop005 = "未購入";
			public const string DressShop006 = "購入済み";
			public const string DressShop007 = "購入";
			public const string DressShop008 = "衣装詳細";
			public const string DressShop009 = "アイドル\n編成へ";
			public const string DressShop010 = "必要スタージュエル";
			public const string DressShop011 = "{0}個";
			public const string DressShop012 = "キャンセル";
			/// <summary>
			/// The number and the counter are tagged separately: 3 gives
			/// "[E13939]3[-][FFFFFF]個[-]". DressShop014 uses the same two-run shape with different
			/// tag values.
			/// </summary>
			public const string DressShop013 = "[E13939]{0}[-][FFFFFF]個[-]";
			public const string DressShop014 = "[D33D98]{0}[-][2D2D2D]個[-]";
			public const string DressShop015 = "衣装購入確認";
			/// <summary>
			/// The second tag opens before "個使用して" and is only closed by the final [-], so one
			/// tagged run crosses the \n. Formatting 100 gives
			/// "スタージュエルを[D33D98]100[-][FFFFFF]個使用して", a newline, then the question ending in [-].
			/// </summary>
			public const string DressShop016 = "スタージュエルを[D33D98]{0}[-][FFFFFF]個使用して\n以下の衣装を購入しますか？[-]";
			public const string DressShop017 = "所持スタージュエルが不足しています";
			public const string DressShop018 = "衣装購入結果";
			public const string DressShop019 = "衣装を購入しました。";
			public const string DressShop020 = "購入期間外";
			public const string DressShop021 = "対象のアイテムは購入期間外です。\nタイトルへ戻ります";

			public const string DressShop022 = "着用可能アイドル";
			public const string DressShop023 = "{0}タイプのアイドル";
			public const string DressShop024 = "全てのアイドル";


			/// <summary>
			/// This and DressShop026 wrap the whole sentence in one tag and differ only in the
			/// words 有償 versus 無償. Picking the wrong key silently shows the opposite restriction.
			/// </summary>
			public const string DressShop025 = "[C33C98]有償スタージュエルでのみ購入可能[-]";
			public const string DressShop026 = "[C33C98]無償スタージュエルでのみ購入可能[-]";
			/// <summary>
			/// Same structure as DressShop016 with a paid or free qualifier prefixed; DressShop028
			/// is the free-jewel twin. The tag opened before 個 spans the line break to the final
			/// [-].
			/// </summary>
			public const string DressShop027 = "有償スタージュエルを[D33D98]{0}[-][FFFFFF]個使用して\n以下の衣装を購入しますか？[-]";
			public const string DressShop028 = "無償スタージュエルを[D33D98]{0}[-][FFFFFF]個使用して\n以下の衣装を購入しますか？[-]";
			public const string DressShop029 = "有償スタージュエルが不足しています";
			public const string DressShop030 = "無償スタージュエルが不足しています";
			public const string DressShop031 = "所持スタージュエル";
			public const string DressShop032 = "有償スタージュエル";
			public const string DressShop033 = "無償スタージュエル";
			public const string DressShop034 = "[FFFFFF]無償[-] [C33C98]{0}[-][FFFFFF]個\u3000有償[-] [C33C98]{1}[-][FFFFFF]個[-]";

			//----------------
			// 称号／記章
			//----------------
			public const string Emblem0001 = "称号";
			public const string Emblem0002 = "称号の設定を行うことができます";
			public const string Emblem0003 = "現在の称号";
			public const string Emblem0004 = "選択中の称号";
			public const string Emblem0005 = "獲得方法";
			public const string Emblem0006 = "変更する";
			public const string Emblem0007 = "取得済み";
			public const string Emblem0008 = "全て";
			public const string Emblem0009 = "未取得";
			public const string Emblem0010 = "称号獲得数";
			public const string Emblem0011 = "称号を変更しました";
			public const string Emblem0012 = "???";
			public const string Emblem0013 = "変更";
			public const string Emblem0014 = "獲得方法";

			//----------------
			// エグザンチェ
			//----------------
			public const string Exchange001 = "特訓アイテム交換";
			public const string Exchange002 = "特訓アイテムの交換ができます";
			public const string Exchange003 = "受け取るアイテムが所持上限に達しています";
			public const string Exchange004 = "交換に必要なアイテムが不足しています";
			public const string Exchange005 = "交換確認";
			public const string Exchange006 = "以下のアイテムに交換します。よろしいですか？";
			public const string Exchange007 = "交換数";
			public const string Exchange008 = "アイテム所持数";
			public const string Exchange009 = "消費するアイテム";
			/// <summary>
			/// The first tag covers both the item name and the × sign (U+00D7, not the letter x),
			/// and the second covers the count: ("A", 3) gives "[2D2D2D]A×[-][D33D98]3[-]".
			/// Exchange053 differs only in its first tag value.
			/// </summary>
			public const string Exchange010 = "[2D2D2D]{0}×[-][D33D98]{1}[-]";
			public const string Exchange011 = "交換できるものがありません";
			public const string Exchange012 = "交換回数が上限に達しています";
			public const string Exchange013 = "マニーショップ";
			public const string Exchange014 = "マニーで各種アイテムを購入できます";
			public const string Exchange015 = "期間限定";
			public const string Exchange016 = "無期限";
			public const string Exchange017 = "消費";
			public const string Exchange018 = "特訓";
			public const string Exchange019 = "トレチケ";
			public const string Exchange020 = "ギフト";
			public const string Exchange021 = "その他";
			public const string Exchange022 = "全て";
			public const string Exchange023 = "所持数";
			public const string Exchange024 = "必要アイテム";
			public const string Exchange025 = "交換";
			public const string Exchange026 = "購入";
			public const string Exchange027 = "必要マニー";
			/// <summary>
			/// The zero is a literal prefix, not padding. 5 gives "05", but 12 gives "012", so the
			/// result reads as two digits only when the argument is a single digit.
			/// </summary>
			public const string Exchange028 = "0{0}";
			/// <summary>
			/// Plain concatenation of two arguments with nothing between them: ("3", "個") gives
			/// "3個".
			/// </summary>
			public const string Exchange029 = "{0}{1}";
			/// <summary>
			/// The slot sits inside a word, between 購入 and 数, so the argument must itself be a word
			/// fragment: "X" gives "購入X数". Exchange034–Exchange036 and Exchange044 put their slot
			/// in the same place.
			/// </summary>
			public const string Exchange030 = "購入{0}数";
			/// <summary>
			/// The second tag is written in lowercase hex while the first is uppercase; both are
			/// kept as written. (2, 5) gives "[D33D98]2[-][2d2d2d]/5[-]".
			/// </summary>
			public const string Exchange031 = "[D33D98]{0}[-][2d2d2d]/{1}[-]";
			public const string Exchange032 = "[FF7A7A]{0}まで[-]";
			public const string Exchange033 = "$none"; // 0なら表示しない場合用
			/// <summary>
			/// Exchange034–Exchange036 share one sentence and differ only in the reset period word,
			/// each wrapped whole in one tag. The slot is the same mid-word infix as in
			/// Exchange030.
			/// </summary>
			public const string Exchange034 = "[FF7A7A]購入{0}数は毎日リセット[-]";
			public const string Exchange035 = "[FF7A7A]購入{0}数は毎週リセット[-]";
			public const string Exchange036 = "[FF7A7A]購入{0}数は毎月リセット[-]";
			/// <summary>
			/// Uses an ASCII colon. Exchange038–Exchange040 add a per-period suffix after the same
			/// count: 3 formatted with Exchange038 gives "あと:3回/日".
			/// </summary>
			public const string Exchange037 = "あと:{0}回";
			public const string Exchange038 = "あと:{0}回/日";
			public const string Exchange039 = "あと:{0}回/週";
			public const string Exchange040 = "あと:{0}回/月";
			public const string Exchange041 = "交換結果";
			public const string Exchange042 = "購入結果";
			/// <summary>
			/// The separator is the multiplication sign U+00D7: ("A", 2) gives "A×2".
			/// LiveResult0009 joins its two slots with an ASCII x instead.
			/// </summary>
			public const string Exchange043 = "{0}×{1}";
			public const string Exchange044 = "購入{0}数";
			public const string Exchange045 = "\u3000所持数が上限に達する場合、\nプレゼントに送られます";
			public const string Exchange046 = "\u3000マニーを消費して\n以下のアイテムを購入しますか？";
			public const string Exchange047 = "\u3000所持数が上限に達しているアイテムは\nプレゼントに送られました";
			public const string Exchange048 = "以下のアイテムを購入しました";
			public const string Exchange049 = "以下のアイテムを入手しました";
			public const string Exchange050 = "購入期間外";
			public const string Exchange051 = "対象のアイテムは購入期間外です。\nタイトルへ戻ります";
			public const string Exchange052 = "購入できるアイテムはありません";
			public const string Exchange053 = "[FFFFFF]{0}×[-][D33D98]{1}[-]";

			//----------------
			// 同僚
			//----------------
			public const string Friend0001 = "同僚解除";	//おすすめ同僚
			public const string Friend0002 = "申請\n取り消し";			//申請中
			public const string Friend0003 = "同僚\n申請";			//一覧
			public const string Friend0004 = "承認";			//承認待ち
			public const string Friend0005 = "拒否";	//同僚申請
			public const string Friend0006 = "返信";		//同僚
			public const string Friend0007 = "同僚";			//同僚
			public const string Friend0008 = "同僚情報を確認や検索ができます";
			public const string Friend0009 = "同僚リスト";
			public const string Friend0010 = "同僚の確認やメッセージの送信ができます";
			public const string Friend0011 = "申請中リスト";
			public const string Friend0012 = "リストを押すとプロフィールに移動します";
			public const string Friend0013 = "承認待ちリスト";
			public const string Friend0014 = "プロデューサー検索";
			public const string Friend0015 = "プロデューサーを検索して同僚申請ができます";
			public const string Friend0016 = "ID検索";
			public const string Friend0017 = "コメント";
			public const string Friend0018 = "コメントを最大50件まで確認できます";
			public const string Friend0019 = "ID検索結果";
			public const string Friend0020 = "あなたのID";
			public const string Friend0021 = "検索するID";
			public const string Friend0022 = "同僚申請取り消し確認";
			public const string Friend0023 = "同僚申請を取り消しますか？";
			public const string Friend0024 = "コメント入力";
			public const string Friend0025 = "個人情報や、公序良俗に反する内容は投稿しないでください";
			public const string Friend0026 = "同僚申請を送りますか？";
			public const string Friend0027 = "同僚申請を送りました";
			public const string Friend0028 = "同僚解除確認";
			public const string Friend0029 = "同僚を解除しますか？";
			public const string Friend0030 = "承認確認";
			public const string Friend0031 = "同僚申請を承認しますか？";
			public const string Friend0032 = "拒否確認";
			public const string Friend0033 = "同僚申請を拒否しますか？";
			public const string Friend0034 = "指定されたIDは存在しません";
			public const string Friend0035 = "申請を取り消しました";
			/// <summary>
			/// The spaces before and after "!" are literal, and the string ends in a space, as do
			/// many strings here that use " ! ". Trimming or normalising them changes the displayed
			/// spacing. "A" gives "Aさんと", a newline, then the rest.
			/// </summary>
			public const string Friend0036 = "{0}さんと\n同僚になりました ! ";
			public const string Friend0037 = "同僚申請を拒否しました";
			public const string Friend0038 = "コメントが未入力です";
			public const string Friend0039 = "検索IDが未入力です";
			public const string Friend0040 = "コメントを送信しました";
			public const string Friend0041 = "同僚を解除しました";
			public const string Friend0042 = "同僚はいません";	//おすすめ同僚
			public const string Friend0043 = "申請中のプロデューサーはいません";	//申請中
			public const string Friend0044 = "承認待ちのプロデューサーはいません";	//承認待ち
			public const string Friend0045 = "表示できるプロデューサーはいません";	//検索結果
			public const string Friend0046 = "表示できるコメントはありません";
			public const string Friend0047 = "PLv";
			public const string Friend0048 = "最終ログイン";
			public const string Friend0049 = "登録日時";
			public const string Friend0050 = "申請日時";
			public const string Friend0051 = "PRP";
			public const string Friend0052 = "昇順";
			public const string Friend0053 = "降順";
			public const string Friend0054 = "並べ替え";
			public const string Friend0055 = "表示順";
			public const string Friend0056 = "こちらでは同僚のみなさんの確認ができます ! ";
			public const string Friend0057 = "コメント\nを送る";
			public const string Friend0058 = "コメントを入力してください";
			public const string Friend0059 = "禁止ワードが含まれています";
			public const string Friend0060 = "コメント送信エラー";
			public const string Friend0061 = "検索";
			public const string Friend0062 = "このプロデューサーから同僚申請が来ています";
			public const string Friend0063 = "同僚\nリスト";
			public const string Friend0064 = "申請中\nリスト";
			public const string Friend0065 = "承認待ち\nリスト";
			public const string Friend0066 = "同僚申請";
			public const string Friend0067 = "プロデューサー\n検索";
			public const string Friend0068 = "エラー";
			public const string Friend0069 = "自分自身のIDです";
			public const string Friend0070 = "{0}分前";
			public const string Friend0071 = "{0}時間前";
			public const string Friend0072 = "{0}日前";
			public const string Friend0073 = "{0}年前";
			/// <summary>
			/// This is a .NET custom date-time format pattern, not display text. MM and dd are
			/// two-digit month and day, HH is the 24-hour hour and mm the minutes; "/" and ":" are
			/// replaced by the culture's date and time separators. A time of 9:05 PM renders its
			/// time part as "21:05".
			/// </summary>
			public const string Friend0074 = "MM/dd HH:mm";
			/// <summary>
			/// The 40-character limit exists only as wording here; no constant carries it as a
			/// number. Idle0039, Idle0183, Profile0028, Profile0030, Room0131 and NameCard0156
			/// state other limits the same way, so changing a real limit means editing the matching
			/// text by hand.
			/// </summary>
			public const string Friend0075 = "40文字以内で入力してください";
			public const string Friend0076 = "同僚の確認ができます";
			public const string Friend0077 = "名刺\n一括交換";
			public const string Friend0078 = "名刺一括交換確認";
			/// <summary>
			/// Two \n characters split the confirmation into three fixed lines; the final line is
			/// the question.
			/// </summary>
			public const string Friend0079 = "同僚のプロデューサーに一括で交換依頼を\n送ります。\nよろしいですか？";
			public const string Friend0080 = "一括で名刺交換依頼を送りました。";

			//----------------
			// ガシャ
			//----------------
			public const string Gacha0001 = "プラチナガシャ";
			public const string Gacha0002 = "スペシャル";
			public const string Gacha0003 = "ローカルガシャ";
			public const string Gacha0004 = "{0}回引く";
			/// <summary>
			/// Two slots, with only the first tagged; "STEP" is literal ASCII inside the grey run.
			/// (2, 5) gives "[D33D98]2[-][2D2D2D]/5STEP[-]". Gacha0006 has the same shape with a
			/// different counter word.
			/// </summary>
			public const string Gacha0005 = "[D33D98]{0}[-][2D2D2D]/{1}STEP[-]";
			public const string Gacha0006 = "[D33D98]{0}[-][2D2D2D]/{1}周[-]";
			public const string Gacha0007 = "もっと見る";
			public const string Gacha0008 = "詳細";
			public const string Gacha0009 = "プラチナ";
			/// <summary>
			/// The first slot is the jewel cost and is untagged; the second is the pull count and
			/// is the only tagged value. (250, 10) gives "スタージュエルを250個使用して", a newline, then
			/// "ガシャを[D33D98]10[-]回引きますか？".
			/// </summary>
			public const string Gacha0010 = "スタージュエルを{0}個使用して\nガシャを[D33D98]{1}[-]回引きますか？";
			public const string Gacha0011 = "{0}個";
			public const string Gacha0012 = "チケットガシャ購入";
			/// <summary>
			/// Each "!" has an ASCII space before it and the string ends in a space; these spaces
			/// are literal.
			/// </summary>
			public const string Gacha0013 = "R以上のアイドルを必ずGET ! ! ";

			public const string Gacha0014 = "{0}枚";
			public const string Gacha0015 = "{0}pt";
			public const string Gacha0016 = "{0}枚消費";

			//----------
			// ローカルオーディションガシャ
			//----------
			public const string Gacha0017 = "ローカルオーディション";
			/// <summary>
			/// Gacha0148 holds identical text. The tagged word sits mid-sentence, so the tag
			/// affects only that word.
			/// </summary>
			public const string Gacha0018 = "1日1回[FFFF00]無料[-]";
			public const string Gacha0019 = "{0}回連続で引く";
			public const string Gacha0020 = "[FFFF00]{0}回無料[-]";
			public const string Gacha0021 = "ガシャ結果";
			public const string Gacha0022 = "アイドルが加入しました";
			public const string Gacha0023 = "[FF0000]{0}[-]個";

			/// <summary>
			/// The first slot is the point cost and is untagged; the second is the pull count and
			/// is tagged. It ends with an ASCII "?". Gacha0080 has the same wording with a
			/// full-width "？" and mixed-case tag digits, so the two keys are not byte-identical.
			/// </summary>
			public const string Gacha0024 = "{0}友情ptで[D33D98]{1}[-]回ガシャを引きますか?";
			/// <summary>
			/// Two slots for a period count and a pull count: (1, 1) gives "1日1回無料ガシャを引きますか？". Both
			/// arguments are printed as given, with no pluralisation or unit change.
			/// </summary>
			public const string Gacha0025 = "{0}日{1}回無料ガシャを引きますか？";
			public const string Gacha0026 = "{0}pt";
			public const string Gacha0027 = "初回割引で\n{0}回引く";
			/// <summary>
			/// Gacha0028–Gacha0030 each wrap the whole sentence in one tag and take no arguments.
			/// </summary>
			public const string Gacha0028 = "[FF0000]所属アイドルが上限に達しています[-]";
			public const string Gacha0029 = "[FF0000]所持スタージュエルが不足しています[-]";
			public const string Gacha0030 = "[FF0000]所持友情ptが不足しています[-]";

			/// <summary>
			/// Ticket count, then pull count: (1, 10) gives "チケットを1枚使用して", a newline, then
			/// "ガシャを[D33D98]10[-]回引きますか？". Only the second value is tagged.
			/// </summary>
			public const string Gacha0031 = "チケットを{0}枚使用して\nガシャを[D33D98]{1}[-]回引きますか？";
			public const string Gacha0032 = "{0}個";
			public const string Gacha0033 = "[FF0000]チケットが不足しています[-]";


			//----------
			// ガシャ共通
			//----------
			public const string Gacha0034 = "ガシャ説明";
			public const string Gacha0035 = "注意事項";
			public const string Gacha0036 = "追加アイドル";
			public const string Gacha0037 = "提供割合";

			public const string Gacha0038 = "特訓前";
			public const string Gacha0039 = "特訓後";
			public const string Gacha0040 = "[D33D98]{0}[-]個";
			public const string Gacha0041 = "[FF7a7a]値は最大のものです[-]";
			/// <summary>
			/// An ASCII colon with no space before the slot: "A" gives "CV:A".
			/// </summary>
			public const string Gacha0042 = "CV:{0}";
			/// <summary>
			/// The percent sign follows the closing tag, so it is not tagged. No precision is
			/// given, so 3.5 prints as "3.5" and rounding depends on the value passed.
			/// </summary>
			public const string Gacha0043 = "[D33D98]{0}[-]%";

			public const string Gacha0044 = "Nアイドル";
			public const string Gacha0045 = "レアアイドル";
			public const string Gacha0046 = "Sレアアイドル";
			public const string Gacha0047 = "SSレアアイドル";

			/// <summary>
			/// Gacha0048–Gacha0051 share one shape, a rarity label followed by a tagged count in
			/// ASCII parentheses: 12 gives "Nアイドル([D33D98]12[-]種)".
			/// </summary>
			public const string Gacha0048 = "Nアイドル([D33D98]{0}[-]種)";
			public const string Gacha0049 = "レアアイドル([D33D98]{0}[-]種)";
			public const string Gacha0050 = "Sレアアイドル([D33D98]{0}[-]種)";
			public const string Gacha0051 = "SSレアアイドル([D33D98]{0}[-]種)";

			public const string Gacha0052 = "名前";
			public const string Gacha0053 = "ボイス";
			public const string Gacha0054 = "提供アイドル一覧";
			public const string Gacha0055 = "もう一度引く";

			public const string Gacha0056 = "アイテムを獲得しました";
			public const string Gacha0057 = "[FF0000]{0}[-]枚";
			public const string Gacha0058 = "[FF0000]{0}[-]pt";
			public const string Gacha0059 = "加入したアイドルはプレゼントに送られます";

			public const string Gacha0060 = "ソロVer";

			public const string Gacha0061 = "ローカルオーディションガシャでは、友情ptを利用してアイドルを加入させることができます。";
			public const string Gacha0062 = "[FF7A7A]チュートリアルでは、友情ptは消費されません。[-]";

			public const string Gacha0065 = "ガシャ詳細";
			/// <summary>
			/// Gacha0066, Gacha0068 and Gacha0070 are three identical titles; each pairs with a
			/// different body text in the key after it, so they are kept as separate keys.
			/// </summary>
			public const string Gacha0066 = "ガシャ開催期間外";
			public const string Gacha0067 = "現在、利用できるガシャがありません。";
			public const string Gacha0068 = "ガシャ開催期間外";
			public const string Gacha0069 = "現在、利用できるプラチナガシャがありません。";
			public const string Gacha0070 = "ガシャ開催期間外";
			public const string Gacha0071 = "現在、利用できるローカルガシャがありません。";


			public const string Gacha0072 = "所持スタージュエル";
			public const string Gacha0073 = "有償スタージュエル";
			public const string Gacha0074 = "\u3000有償スタージュエルを[D33D98]{0}[-]個使用して\nガシャを1回引きますか？";
			public const string Gacha0075 = "\u3000所持スタージュエルが不足しています\nこのガシャは有償スタージュエルで\n引くことができます";
			public const string Gacha0076 = "\u3000スタージュエルを[D33D98]{0}[-]個使用して\nガシャを{1}回引きますか？";
			public const string Gacha0077 = "\u3000所持スタージュエルが不足しています";
			/// <summary>
			/// The first slot takes a name that is printed as given, the second a count: ("A", 10)
			/// gives "Aを消費して", a newline, then "プラチナガシャを10回引きますか？".
			/// </summary>
			public const string Gacha0078 = "{0}を消費して\nプラチナガシャを{1}回引きますか？";
			public const string Gacha0079 = "\u3000所属アイドルが上限に達しています";
			public const string Gacha0080 = "{0}友情ptでガシャを[D33d98]{1}[-]回引きますか？";
			public const string Gacha0081 = "[D33D98]{0}[-]pt";


			/// <summary>
			/// As in Gacha0074, the purchase quantity "1枚" is literal, and only the jewel cost is a
			/// tagged slot.
			/// </summary>
			public const string Gacha0082 = "\u3000有償スタージュエルを[D33D98]{0}[-]個使用して\nチケットを1枚購入しますか？";
			public const string Gacha0083 = "チケット購入確認";
			public const string Gacha0084 = "チケット購入結果";
			public const string Gacha0085 = "チケットを購入しました";


			//----------
			// ガシャ - ガシャ
			//----------

			public const string Gacha0086 = "スペシャル";
			public const string Gacha0087 = "セット購入する";
			public const string Gacha0088 = "対象\nアイドル";
			public const string Gacha0089 = "スカウトチケット\nを使用する";
			public const string Gacha0090 = "所持スカウトチケット";
			public const string Gacha0091 = "セットは全て\n購入済みです";
			public const string Gacha0092 = "販売期限を\n過ぎています";
			/// <summary>
			/// Gacha0093 and Gacha0096 put one name slot before the fixed words for confirmation or
			/// completion: "A" gives "A購入確認".
			/// </summary>
			public const string Gacha0093 = "{0}購入確認";
			public const string Gacha0094 = "有償スタージュエルを[D33D98]{0}[-]個使用して\nセットを購入しますか？";
			public const string Gacha0095 = "購入する";
			public const string Gacha0096 = "{0}購入完了";
			public const string Gacha0097 = "以下のアイテムを購入しました";
			/// <summary>
			/// If a DateTime is passed directly, composite formatting applies its default
			/// current-culture format. A specific layout has to be preformatted into a string
			/// before it fills this slot.
			/// </summary>
			public const string Gacha0098 = "使用期限は[D33D98]{0}[-]まで";
			public const string Gacha0099 = "使用期限はありません";

			//----------
			// ガシャ - スカウトチケット使用
			//----------

			public const string Gacha0100 = "スカウトアイドル選択";
			public const string Gacha0101 = "SSレアアイドルはポスターも獲得できます。";
			public const string Gacha0102 = "[D33D98]アルバム登録済[-]";
			public const string Gacha0103 = "スカウトアイドル確認";
			public const string Gacha0104 = "スカウトチケット使用確認";
			/// <summary>
			/// Three slots in order: ticket name, ticket count, then a tagged name on its own line.
			/// ("T", 1, "A") gives "Tを1枚使用して", a newline, "[D33D98]A[-]", a newline, then
			/// "をスカウトしますか？".
			/// </summary>
			public const string Gacha0105 = "{0}を{1}枚使用して\n[D33D98]{2}[-]\nをスカウトしますか？";
			public const string Gacha0106 = "スカウト対象アイドル一覧";
			public const string Gacha0107 = "スカウト結果";
			public const string Gacha0108 = "以下のアイドルをスカウトしました。";
			public const string Gacha0109 = "[FF7A7A]スカウトしたアイドルはプレゼントに贈られます[-]";

			//----------
			// ガシャ - スペシャルガシャ
			//----------
			public const string Gacha0110 = "残り{0}セット\n有償スタージュエルで! ";
			public const string Gacha0111 = "使用期限終了まで";
			public const string Gacha0112 = "[D33D98]{0}[-][2D2D2D]枚[-]";
			public const string Gacha0113 = "説明";
			public const string Gacha0114 = "[FFFF00]{0}[-]個";
			/// <summary>
			/// An ASCII space separates an untagged name from a tagged count: ("A", 2) gives "A
			/// [D33D98]2[-]枚".
			/// </summary>
			public const string Gacha0115 = "{0} [D33D98]{1}[-]枚";
			public const string Gacha0116 = "[FF7A7A]使用期限は{0}まで[-]";
			public const string Gacha0117 = "販売期間";
			public const string Gacha0118 = "SSレア";
			public const string Gacha0119 = "Sレア";
			public const string Gacha0120 = "レア";
			public const string Gacha0121 = "[FF7A7A]Lvと親愛度が最大時のステータスです[-]";

			/// <summary>
			/// Same two-slot free/paid layout as DressShop034, with {0} the free count and {1} the
			/// paid count, but with different tag values around the labels.
			/// </summary>
			public const string Gacha0122 = "[000000]無償[-] [C33C98]{0}[-][000000]個\u3000有償[-] [C33C98]{1}[-][000000]個[-]";

			//----------
			// ガシャ - ガシャ説明
			//----------
			public const string Gacha0123 = "対象\nアイドル";
			/// <summary>
			/// A newline puts the ratio under the label: (3, 10) gives "プラチナ", a newline, then
			/// "3/10". Gacha0147 writes its ratio with spaces as "3 / 10", so the two differ in
			/// spacing.
			/// </summary>
			public const string Gacha0124 = "プラチナ\n{0}/{1}";
			public const string Gacha0125 = "[FFFF00]{0}[-]pt";
			public const string Gacha0126 = "[FFFF00]{0}[-]枚消費";
			/// <summary>
			/// Gacha0127 takes any remaining-time text in its slot. Gacha0128 is a fixed literal
			/// reading zero seconds; Mission0028 holds the same literal.
			/// </summary>
			public const string Gacha0127 = "あと{0}";
			public const string Gacha0128 = "あと00秒";
			public const string Gacha0129 = "{0}まで";
			/// <summary>
			/// The slot sits inside a tag that spans a \n, and the tag closes only after the second
			/// line.
			/// </summary>
			public const string Gacha0130 = "[FF7A7A]所持{0}が\n不足しています。[-]";
			public const string Gacha0131 = "使用期限はありません。";
			public const string Gacha0132 = "[D33D98]{0}[-]枚";
			public const string Gacha0133 = "{0}詳細";

			public const string Gacha0134 = "アイドル詳細";
			public const string Gacha0135 = "スカウト対象アイドル";


			//----------
			// ガシャ - 切売り確認
			//----------
			public const string Gacha0136 = "\u3000所持スタージュエルが不足しています\nこのセットは有償スタージュエルで\n購入することができます";
			public const string Gacha0137 = "販売期間外";
			public const string Gacha0138 = "販売期間外です。\nタイトルへ戻ります。";
			public const string Gacha0139 = "スカウトチケット使用期間外";
			public const string Gacha0140 = "スカウトチケットの\n使用期間は終了しました。\nタイトルへ戻ります。";


			//----------
			// キャンペーン
			//----------

			public const string Gacha0141 = "所持チケット";
			public const string Gacha0142 = "限定";
			public const string Gacha0143 = "新アイドル";
			public const string Gacha0144 = "提供割合";

			/// <summary>
			/// Uses ASCII "!" with spaces around it, and the \n splits the two clauses onto
			/// separate lines.
			/// </summary>
			public const string Gacha0145 = "期間中、1回まで ! \n有償スタージュエルで ! ";
			public const string Gacha0146 = "期間中、1回まで ! ";
			public const string Gacha0147 = "スペシャル\n{0} / {1}";

			//----------
			// 無料ガシャ
			//----------
			public const string Gacha0148 = "1日1回[FFFF00]無料[-]";
			/// <summary>
			/// Gacha0149 and Gacha0150 fix the pull count (1 or 10) in the text. Only the name is a
			/// slot, printed on its own line between two breaks.
			/// </summary>
			public const string Gacha0149 = "1日1回無料!\n{0}\nを1回引きますか?";
			public const string Gacha0150 = "1日1回無料!\n{0}\nを10回引きますか?";

			//----------
			// レア度別提供割合
			//----------
			public const string Gacha0151 = "レア度別提供割合";

			//----------------
			// ギャラリー
			//----------------
			public const string Gallery0001 = "プロデュースノート";
			/// <summary>
			/// (3, 10) gives "3/10解放"; Gallery0003 is the same ratio without the suffix.
			/// </summary>
			public const string Gallery0002 = "{0}/{1}解放";
			public const string Gallery0003 = "{0}/{1}";
			public const string Gallery0004 = "サウンド\n一覧";
			public const string Gallery0005 = "演出一覧";
			public const string Gallery0006 = "コミュ一覧";
			public const string Gallery0007 = "ステータス";
			public const string Gallery0008 = "ボイス";
			public const string Gallery0009 = "通常";
			public const string Gallery0010 = "ぷち";
			public const string Gallery0011 = "3D";
			/// <summary>
			/// A template that is just "{0}" passes its argument through: 7 gives "7". A null
			/// argument formats as an empty string.
			/// </summary>
			public const string Gallery0012 = "{0}";
			public const string Gallery0013 = "アイドル順";
			public const string Gallery0014 = "ファン数";

			public const string Gallery0015 = "タップで詳細が確認できます";
			public const string Gallery0016 = "特訓";
			public const string Gallery0017 = "親愛度";
			public const string Gallery0018 = "ガシャ";

			public const string Gallery0019 = "特訓演出";
			public const string Gallery0020 = "ガシャ演出";

			public const string Gallery0021 = "見る";
			public const string Gallery0022 = "未特訓";
			public const string Gallery0023 = "未達成";

			public const string Gallery0024 = "ホーム";
			public const string Gallery0025 = "ルーム";
			/// <summary>
			/// Gallery0026 and Gallery0027 hold identical text as separate keys.
			/// </summary>
			public const string Gallery0026 = "LIVE(開始)";
			public const string Gallery0027 = "LIVE(開始)";
			public const string Gallery0028 = "LIVE(特技)";
			public const string Gallery0029 = "LIVE(クリア)";

			public const string Gallery0030 = "名前";
			public const string Gallery0031 = "呼びかけ";
			public const string Gallery0032 = "タイトルコール";
			public const string Gallery0033 = "親愛度①";
			public const string Gallery0034 = "親愛度②";
			public const string Gallery0035 = "解放されていません";
			public const string Gallery0036 = "アイドルの詳細が確認できます";
			public const string Gallery0037 = "ルーム";

			public const string Gallery0038 = "イベント演出";

			/// <summary>
			/// Gallery0039–Gallery0041, Gallery0042–0043 and Gallery0044–0047 number their variants
			/// with circled digits ① to ④ (U+2460–U+2463), not ASCII numbers.
			/// </summary>
			public const string Gallery0039 = "LIVE(特技)①";
			public const string Gallery0040 = "LIVE(特技)②";
			public const string Gallery0041 = "LIVE(特技)③";

			public const string Gallery0042 = "LIVE(クリア)①";
			public const string Gallery0043 = "LIVE(クリア)②";

			public const string Gallery0044 = "LIVE(結果)①";
			public const string Gallery0045 = "LIVE(結果)②";
			public const string Gallery0046 = "LIVE(結果)③";
			public const string Gallery0047 = "LIVE(結果)④";

			public const string Gallery0048 = "プロデューサーレベルアップ";

			public const string Gallery0049 = "衣装変更";

			//----------------
			// ゴシップ
			//----------------
			public const string Gossip0001 = "アイドルトピックス";
			public const string Gossip0002 = "1コマ劇場やウワサはこちらから確認できます";
			/// <summary>
			/// No padding is applied: 5 gives "No.5" and 120 gives "No.120".
			/// </summary>
			public const string Gossip0003 = "No.{0}";
			public const string Gossip0004 = "ウワサ収集率{0}%";
			public const string Gossip0005 = "劇場";
			public const string Gossip0006 = "ウワサ";
			public const string Gossip0007 = "{0}のウワサ";
			public const string Gossip0008 = "劇場\u3000収集率{0}%";
			public const string Gossip0009 = "タイプ別ソート";
			public const string Gossip0010 = "タイプ";
			public const string Gossip0011 = "タイプ別";
			public const string Gossip0012 = "その他";

			//----------------
			// ヘルプ
			//----------------
			public const string Help0001 = "ヘルプ";				//ヘルプTOP
			public const string Help0002 = "ゲーム内の各項目の説明が確認できます";		//ヘルプTOP
			public const string Help0003 = "stageについて";		//ヘルプTOP
			public const string Help0004 = "LIVEについて";			//ヘルプTOP
			public const string Help0005 = "コミュについて";		//ヘルプTOP
			public const string Help0006 = "ルームについて";		//ヘルプTOP
			public const string Help0007 = "FAQ";				//ヘルプTOP
			public const string Help0008 = "お問い合わせ";			//ヘルプTOP
			public const string Help0009 = "利用規約\n権利表記";		//ヘルプTOP
			public const string Help0010 = "サポート";				//サポートTOP
			public const string Help0011 = "各種サポートはこちらから";		//サポートTOP
			public const string Help0012 = "なにかお困りのことはありますか？";	//サポートTOP
			public const string Help0013 = "公式サイト";			//サポートTOP
			public const string Help0014 = "利用規約・権利表記";		//利用規約等画面TOP
			public const string Help0015 = "利用規約";				//利用規約等画面TOP
			public const string Help0016 = "権利表記";				//利用規約等画面TOP
			public const string Help0017 = "ストーリーコミュを進めて楽曲解放 !";	//楽曲解放の方法
			/// <summary>
			/// Three line feeds give four lines. The two conditions each start with the katakana
			/// middle dot ・ (U+30FB) as a bullet.
			/// </summary>
			public const string Help0018 = "ストーリーコミュを進めると新しい楽曲が解放できます。\nストーリーコミュは以下の条件を達成することで解放されます。\n・対象の楽曲をクリア\n・プロデューサーレベルを一定まで上げる";			//楽曲解放の方法
			public const string Help0019 = "サウンドブースで楽曲解放 !";					//楽曲解放の方法
			public const string Help0020 = "ルームアイテム「サウンドブース」で特定の楽曲が購入できます。\n購入にはマニーが必要です。";					//楽曲解放の方法
			public const string Help0021 = "楽曲解放の方法";	//楽曲解放の方法

			//----------------
			// アイドル
			//----------------
			public const string Idle0001 = "アイドル\n編成";
			public const string Idle0002 = "アイドル編成";
			public const string Idle0003 = "レッスン";
			public const string Idle0004 = "スター\nレッスン";
			public const string Idle0005 = "特訓";
			public const string Idle0006 = "移籍";

			public const string Idle0007 = "所属アイドル一覧";

			public const string Idle0008 = "所属アイドル\n一覧";

			public const string Idle0009 = "アイドル移籍";
			public const string Idle0010 = "移籍確認";
			public const string Idle0011 = "移籍結果";
			public const string Idle0012 = "移籍するアイドルを選択してください";
			public const string Idle0013 = "選択したアイドルを移籍してもよろしいですか？";
			public const string Idle0014 = "アイドルを移籍させました";
			/// <summary>
			/// The count is tagged and "人選択中" follows untagged: 3 gives "[D33D98]3[-]人選択中".
			/// </summary>
			public const string Idle0015 = "[D33D98]{0}[-]人選択中";
			/// <summary>
			/// Idle0016–Idle0021 come in two runs of three, with confirmations and then button
			/// labels, each in the order レア, Sレア, SSレア. Keeping the order lets the rarity of the
			/// n-th confirmation match the n-th button.
			/// </summary>
			public const string Idle0016 = "レアアイドルが選択されています。このまま移籍してもよろしいですか？";
			public const string Idle0017 = "Sレアアイドルが選択されています。このまま移籍してもよろしいですか？";
			public const string Idle0018 = "SSレアアイドルが選択されています。このまま移籍してもよろしいですか？";
			public const string Idle0019 = "レアアイドルを移籍する";
			public const string Idle0020 = "Sレアアイドルを移籍する";
			public const string Idle0021 = "SSレアアイドルを移籍する";
			public const string Idle0022 = "移籍するアイドルを選択してください";

			public const string Idle0023 = "タップで詳細が確認できます";
			public const string Idle0024 = "LIVE用のユニットを編成します";
			public const string Idle0025 = "解散する";	//モーダルボタン
			public const string Idle0026 = "メインにする";	//モーダルボタン
			public const string Idle0027 = "おすすめ編成";	//編成画面ボタン
			public const string Idle0028 = "編成";			//編成画面ボタン
			public const string Idle0029 = "優先するタイプ";
			public const string Idle0030 = "優先するパラメータ";
			public const string Idle0031 = "ユニット変更確認";
			public const string Idle0032 = "ユニットが変更されています\n変更内容が反映されませんがよろしいですか？";
			public const string Idle0033 = "編成変更確認";
			public const string Idle0034 = "編成を変更します。よろしいですか？";
			public const string Idle0035 = "センター効果表示";
			public const string Idle0036 = "特技表示";
			public const string Idle0037 = "ユニット名編集";
			public const string Idle0038 = "ユニット名を入力してください";
			public const string Idle0039 = "20文字以内で入力してください";
			public const string Idle0040 = "メインユニットに設定しました";

			public const string Idle0041 = "アイドル特訓";	//アイドル特訓トップ
			public const string Idle0042 = "特訓するアイドルを選択してください";	//アイドル特訓トップ
			public const string Idle0043 = "特訓確認";	//特訓ボタン
			public const string Idle0044 = "レッスンアイドル";	//特訓ボタン
			public const string Idle0045 = "必要アイテム";	//特訓ボタン
			/// <summary>
			/// The entire sentence is wrapped in a single tag, and there is no slot.
			/// </summary>
			public const string Idle0046 = "[FFFFFF]特訓を行います。よろしいですか？[-]";
			public const string Idle0047 = "親愛度がMAXのアイドルがいません\n※特訓可能なアイドルは表示されません";

			public const string Idle0048 = "レッスンアイドル選択";
			public const string Idle0049 = "レッスンするアイドルを選択してください";
			/// <summary>
			/// Idle0050 and Idle0067 each take one number that says how many partners can be chosen
			/// at once: 5 gives "…一度に5人選択できます".
			/// </summary>
			public const string Idle0050 = "レッスン相手は一度に{0}人選択できます";
			public const string Idle0051 = "クリア";
			public const string Idle0052 = "レッスン確認";
			public const string Idle0053 = "選択したアイドルをレッスン相手にしてもよろしいですか？";
			public const string Idle0054 = "レアアイドルが選択されています。レッスン相手にしてもよろしいですか？";
			public const string Idle0055 = "Sレアアイドルが選択されています。レッスン相手にしてもよろしいですか？";
			public const string Idle0056 = "SSレアアイドルが選択されています。レッスン相手にしてもよろしいですか？";
			public const string Idle0057 = "レアアイドルでレッスンする";
			public const string Idle0058 = "Sレアアイドルでレッスンする";
			public const string Idle0059 = "SSレアアイドルでレッスンする";
			public const string Idle0060 = "レッスン結果";
			public const string Idle0061 = "レッスンが完了しました";

			public const string Idle0062 = "パートナーアイドル選択";
			public const string Idle0063 = "$none"; // 表示しない場合用
			/// <summary>
			/// Three ASCII hyphens as literal text. Unlike Idle0063 it is not the "$none" marker
			/// and will show as written.
			/// </summary>
			public const string Idle0064 = "---";

			public const string Idle0065 = "スターレッスンアイドル選択";	//SRSレッスンアイドル選択
			public const string Idle0066 = "スターレッスンするアイドルを選択してください";	//SRSレッスンアイドル選択
			public const string Idle0067 = "スターレッスン相手は一度に{0}人選択できます";	//SRSレッスンアイドル選択
			public const string Idle0068 = "スター\nレッスン";	//SRSレッスン確認
			public const string Idle0069 = "スターレッスン確認";	//SRSレッスン確認
			public const string Idle0070 = "選択したアイドルをスターレッスンパートナーにしてもよろしいですか？";	//SRSレッスン確認
			public const string Idle0071 = "レアアイドルが選択されています。スターレッスン相手にしてもよろしいですか？";	//SRSレッスン確認
			public const string Idle0072 = "Sレアアイドルが選択されています。スターレッスン相手にしてもよろしいですか？";	//SRSレッスン確認

			public const string Idle0073 = "スターレッスン結果";	//SRSレッスン結果
			public const string Idle0074 = "スターレッスンが完了しました";	//SRSレッスン結果
			public const string Idle0075 = "\u3000スターランクが上限を超え、超えた分は破棄されます";	//SRSレッスン結果
			public const string Idle0076 = "対象のアイドルがいません";
			public const string Idle0077 = "スターレッスン\n回数";
			public const string Idle0078 = "ユニット";
			public const string Idle0079 = "お気に入り";
			public const string Idle0080 = "お気に入りアイドル";
			public const string Idle0081 = "編成クリア";
			/// <summary>
			/// One slot near the start and one \n: "A" gives "Aに登場する…", followed by the second
			/// sentence on its own line.
			/// </summary>
			public const string Idle0082 = "{0}に登場するお気に入りメンバーを設定します\nお気に入りメンバーを編成していない場合、メインユニットのアイドルが登場します";
			public const string Idle0083 = "ユニット編成";
			public const string Idle0084 = "ユニットはLIVEに、お気に入りはホーム・ルームに登場します";
			public const string Idle0085 = "ユニットに入れるアイドルを選んでください";
			public const string Idle0086 = "[D33D98]設定中[-]";
			public const string Idle0087 = "[2D2D2D]未設定[-]";
			/// <summary>
			/// Ends with the particle を and no verb, so on its own it is an incomplete clause that
			/// needs other text after it.
			/// </summary>
			public const string Idle0088 = "[D33D98]{0}[-]を";
			public const string Idle0089 = "お気に入りクリア確認";
			public const string Idle0090 = "お気に入りアイドル編成をクリアします\nよろしいですか？";
			public const string Idle0091 = "ユニット解散確認";
			public const string Idle0092 = "解散します";
			public const string Idle0093 = "よろしいですか？";



			public const string Idle0094 = "おすすめ編成"; //おすすめ編成ポップアップ
			public const string Idle0095 = "移籍は同時に20人まで選べます";


			public const string Idle0096 = "おすすめ";	//編成画面
			public const string Idle0097 = "レッスンパートナー選択";	//レッスンアイドル選択
			public const string Idle0098 = "パートナーを選んでください";	//レッスンアイドル選択
			public const string Idle0099 = "アイドルをタップすると詳細情報が表示されます";
			public const string Idle0100 = "特訓では、親愛度が最大になったアイドルを特訓することができます。\n特訓は専用のアイテムを使用して行います。";
			public const string Idle0101 = "全アイドル";
			public const string Idle0102 = "親愛度MAX";
			/// <summary>
			/// The plain value comes first and a tagged "+n" follows in parentheses: (100, 20)
			/// gives "100([3DA1FF]+20[-])".
			/// </summary>
			public const string Idle0103 = "{0}([3DA1FF]+{1}[-])";
			public const string Idle0104 = "{0}/{1}人";
			public const string Idle0105 = "特訓成功でアイドル衣装の姿に変わりました。\n特訓するとエピソードコミュが解放され、\nアイドルの能力も向上します。";
			public const string Idle0106 = "LIVEで親愛度を上げて、どんどんアイドルを特訓していきましょう。";
			public const string Idle0107 = "[FFFFFF]選択したトレーナーにレッスンをしてもらいます。よろしいですか？[-]";
			public const string Idle0108 = "[FF7A7A]レア以上のトレーナーが選択されています。このままレッスンをしてもよろしいですか？[-]";
			public const string Idle0109 = "特訓結果";
			public const string Idle0110 = "特訓アイドル";
			public const string Idle0111 = "プロデューサーLvを{0}まで上げましょう !";
			public const string Idle0112 = "「{0}」の難易度{1}以上をクリアしましょう !";
			public const string Idle0113 = "{0}のストーリーコミュを進めましょう !";


			public const string Idle0114 = "おすすめパートナー選択";	//レッスンアイドル選択
			public const string Idle0115 = "おすすめトレーナー選択";	//SRSレッスンアイドル選択
			/// <summary>
			/// The grey tag is closed before the blue number and reopened after it, so only the
			/// number in the parentheses is blue: (100, 20) gives
			/// "[2D2D2D]100([-][3DA1FF]+20[-][2D2D2D])[-]".
			/// </summary>
			public const string Idle0116 = "[2D2D2D]{0}([-][3DA1FF]+{1}[-][2D2D2D])[-]";
			/// <summary>
			/// Three slots with alternating tags: (10, 20, 5) gives
			/// "[2D2D2D]10/[-][3DA1FF]20[-][2D2D2D]([-][3DA1FF]+5[-][2D2D2D])[-]". Only {1} and {2}
			/// fall inside the blue runs.
			/// </summary>
			public const string Idle0117 = "[2D2D2D]{0}/[-][3DA1FF]{1}[-][2D2D2D]([-][3DA1FF]+{2}[-][2D2D2D])[-]";

			public const string Idle0118 = "全て";	//レッスン相手選択で選択
			public const string Idle0119 = "特訓可能";	//レッスン相手選択で選択
			/// <summary>
			/// The same shape as Idle0116 with 倍 after the first value: (1.5, 3) gives
			/// "[2D2D2D]1.5倍([-][3DA1FF]+3[-][2D2D2D])[-]". Idle0121 is the untagged single-value
			/// form.
			/// </summary>
			public const string Idle0120 = "[2D2D2D]{0}倍([-][3DA1FF]+{1}[-][2D2D2D])[-]";
			public const string Idle0121 = "{0}倍";
			public const string Idle0122 = "特訓可能なアイドルがいません";
			public const string Idle0123 = "特訓対象のアイドルがいません";

			public const string Idle0124 = "特訓前";
			public const string Idle0125 = "特訓後";
			public const string Idle0126 = "エピソードコミュ解放";
			public const string Idle0127 = "{0}の\nエピソードコミュが解放されました";

			public const string Idle0128 = "ユニットの編成やアイドルを成長させることができますよ ! ";		//おすすめ条件該当なし用

			public const string Idle0129 = "おすすめ条件該当なし";
			public const string Idle0130 = "おすすめ条件に該当するパートナーはいません";

			public const string Idle0131 = "親愛度0のみ";	//レッスン相手選択で選択

			public const string Idle0132 = "ノーマル";
			public const string Idle0133 = "レア";

			public const string Idle0134 = "特訓済みのみ";

			public const string Idle0135 = "ソロVerがあるアイドルがいません";

			public const string Idle0136 = "アイドル重複確認"; //特訓で重複がある時のポップアップ
			/// <summary>
			/// Uses \n\n to make blank lines between three paragraphs, and ends with a ※ (U+203B)
			/// note line. There are no slots.
			/// </summary>
			public const string Idle0137 = "同じアイドルが編成されています\nホーム、ルームでは、重複しているアイドルは1人しか表示されません\n\nLIVE中のダンスでは、重複しているアイドルはランダムで選出されたアイドルに変更されます\n※LIVE中に発動する特技やステータスは、編成されているアイドルの効果が適用されます";
			/// <summary>
			/// The tagged sentence is followed by a trailing \n after [-], so anything concatenated
			/// after it starts on a new line.
			/// </summary>
			public const string Idle0138 = "[FF7A7A]特訓後のアイドルと同じユニットに編成されているため、特訓を行うことができません[-]\n";
			public const string Idle0139 = "重複エラー"; //特訓で重複がある時のポップアップ
			public const string Idle0140 = "特訓後のアイドルがユニットに編成されているため、特訓を行うことができません\nタイトルへ戻ります";

			/// <summary>
			/// Three slots: (5, 10, 2) gives
			/// "[3DA1FE]5[-][2D2D2D]/10([-][3DA1FE]+2[-][2D2D2D])[-]". Idle0142–Idle0146 are
			/// simpler variants of the same grey and blue scheme, and Idle0144 and Idle0146 are
			/// identical.
			/// </summary>
			public const string Idle0141 = "[3DA1FE]{0}[-][2D2D2D]/{1}([-][3DA1FE]+{2}[-][2D2D2D])[-]";
			public const string Idle0142 = "[2D2D2D]{0}/{1}[-]";
			public const string Idle0143 = "[2D2D2D]{0}([-][3DA1FE]+{1}[-][2D2D2D])[-]";
			public const string Idle0144 = "[2D2D2D]{0}[-]";
			public const string Idle0145 = "[2D2D2D]あと[-][3DA1FE]{0}[-]";
			public const string Idle0146 = "[2D2D2D]{0}[-]";

			public const string Idle0147 = "[FF7A7A]既に特訓後のアイドルが所属していますが、特訓を行ってもよろしいですか？[-]";

			public const string Idle0148 = "ルーム名編集";
			public const string Idle0149 = "ホーム設定";
			public const string Idle0150 = "フリールームはPLv50で解放されます。";
			/// <summary>
			/// Switches to a second tag straight after the slot with no [-] between them, and no
			/// [-] follows. Room0125, Room0134, Room0140, Room0151 and Room0157 use the same
			/// switching pattern.
			/// </summary>
			public const string Idle0151 = "[D33D98]{0}[FFFFFF]に登場中のアイドルを\nホームに登場するように設定しました";

			public const string Idle0152 = "イベントの追加報酬からは、上記のアイドル以外も登場します";
			public const string Idle0153 = "個人報酬、協力報酬からは、上記のアイドル以外も登場します";

			public const string Idle0154 = "衣装変更";

			public const string Idle0155 = "ステータス";
			/// <summary>
			/// One \n splits the warning into two lines. The reset to 0 it describes is prose only;
			/// no value here performs it.
			/// </summary>
			public const string Idle0156 = "解放済みのアイドルのポテンシャルを初期化し\nすべて0に戻します。";
			public const string Idle0157 = "[FF7A7A]解放に使用したアイテムは戻りません[-]";
			public const string Idle0158 = "本当によろしいですか？";
			public const string Idle0159 = "初期化";
			public const string Idle0160 = "プロデュースpt詳細";
			public const string Idle0161 = "ポテンシャル解放確認";
			public const string Idle0162 = "ポテンシャル初期化確認";
			public const string Idle0163 = "ポテンシャル解放結果";
			public const string Idle0164 = "必要アイテム";
			public const string Idle0165 = "{0}の\nポテンシャルを引き出しました!";
			public const string Idle0166 = "アイドルを選択してください";
			public const string Idle0167 = "プロデュースptを使ってアイドルのポテンシャルを解放します";
			public const string Idle0168 = "ポテンシャル\n解放";
			public const string Idle0169 = "ポテンシャル解放";
			public const string Idle0170 = "ポテンシャル解放可能";
			public const string Idle0171 = "ポテンシャル";
			/// <summary>
			/// The cap of 25 exists only as wording inside a tag that spans the \n.
			/// </summary>
			public const string Idle0172 = "[FF7A7A]プロデュースptはファン人数を増やすことで\n最大25まで増加します[-]";
			public const string Idle0173 = "アイドルのポテンシャルを解放します。\nよろしいですか？";

			public const string Idle0174 = "女子寮";
			public const string Idle0175 = "女子寮リスト";
			public const string Idle0176 = "名前変更";
			public const string Idle0177 = "一覧";
			public const string Idle0178 = "入寮";
			public const string Idle0179 = "移動";
			public const string Idle0180 = "ショップ";
			public const string Idle0181 = "女子寮はショップで追加することができます";
			public const string Idle0182 = "女子寮名を入力してください";
			public const string Idle0183 = "10文字以内で入力してください";
			public const string Idle0184 = "変更する";
			public const string Idle0185 = "入寮アイドル選択";
			public const string Idle0186 = "アイドル一覧";
			public const string Idle0187 = "所持アイドルから入寮できます";
			public const string Idle0188 = "選択";
			public const string Idle0189 = "同時に20人まで選べます";
			public const string Idle0190 = "入寮結果";
			/// <summary>
			/// One tagged count: 4 gives "アイドルを[D33D98]4[-]人入寮させました". Idle0199 uses the same shape.
			/// </summary>
			public const string Idle0191 = "アイドルを[D33D98]{0}[-]人入寮させました";
			public const string Idle0192 = "移動先選択";
			public const string Idle0193 = "移動アイドル選択";
			public const string Idle0194 = "アイドルの入寮や、移動ができます";
			public const string Idle0195 = "{0}/{1}人";
			public const string Idle0196 = "[E13939]{0}[-]人";
			public const string Idle0197 = "[3DA1FE]{0}[-]人";
			public const string Idle0198 = "移動結果";
			public const string Idle0199 = "アイドルを[D33D98]{0}[-]人移動しました";
			public const string Idle0200 = "アイドル一覧に移動します";
			public const string Idle0201 = "入寮させるアイドルを選んでください";
			public const string Idle0202 = "移動させるアイドルを選んでください";
			public const string Idle0203 = "[D33D98]{0}[-]に入寮させるアイドルを選んでください";
			public const string Idle0204 = "[D33D98]{0}[-]から移動させたいアイドルを選んでください";
			public const string Idle0205 = "入寮確認";
			public const string Idle0206 = "選択したアイドルを[D33D98]{0}[-]に入寮させますか？";
			public const string Idle0207 = "選択したアイドルを[D33D98]{0}[-]に移動させますか？";
			/// <summary>
			/// The source comes first and the destination second: ("A", "B") gives
			/// "[D33D98]A[-]から[D33D98]B[-]に". Swapping the arguments reverses the direction shown.
			/// </summary>
			public const string Idle0208 = "[D33D98]{0}[-]から[D33D98]{1}[-]に";
			public const string Idle0209 = "アイドル移動確認";
			/// <summary>
			/// The second tag is left open after "/{1}": (21, 20) gives "[E13939]21[-][000000]/20".
			/// Idle0211 opens a single tag the same way with no [-].
			/// </summary>
			public const string Idle0210 = "[E13939]{0}[-][000000]/{1}";
			public const string Idle0211 = "[000000]{0}/{1}";
			public const string Idle0212 = "[E13939]{0}[-]/{1}人";
			public const string Idle0213 = "女子寮が満員です";
			public const string Idle0214 = "[3DA1FF]{0}[-]";
			public const string Idle0215 = "ゲスト設定";
			//----------------
			// アイテム
			//----------------
			public const string Item0001 = "アイテム";
			public const string Item0002 = "各種アイテムの確認ができます";
			public const string Item0003 = "消費アイテム";
			public const string Item0004 = "特訓アイテム";
			public const string Item0005 = "ガシャチケット";
			public const string Item0006 = "LIVEなどで手に入れたアイテムはこちらで確認できますよ ! ";	//全てタブ状態
			public const string Item0007 = "消費アイテムの確認と使用ができます";
			/// <summary>
			/// The count and counter are two slots with no separator: (99, "個") gives "最大所持数99個".
			/// </summary>
			public const string Item0008 = "最大所持数{0}{1}"; //全て個のケース
			public const string Item0009 = "アイテム使用確認";
			public const string Item0010 = "使用しますか？";
			public const string Item0011 = "アイテム使用結果"; //使用結果用の確認
			/// <summary>
			/// Name, then amount: ("スタミナ", 10) gives "スタミナが10回復しました". Both slots print exactly as
			/// passed.
			/// </summary>
			public const string Item0012 = "{0}が{1}回復しました"; // スタミナが〜、AP
			public const string Item0013 = "使う";
			public const string Item0014 = "特訓アイテムの確認ができます";
			public const string Item0015 = "LIVEで入手できます";
			public const string Item0016 = "ルームで入手できます";
			public const string Item0017 = "クリア報酬で入手できます";
			public const string Item0018 = "詳細";
			public const string Item0019 = "使用アイテム";
			/// <summary>
			/// The plus sign is literal: 10 gives "スタミナドリンク+10", and -10 would give "+-10".
			/// </summary>
			public const string Item0020 = "スタミナドリンク+{0}";
			public const string Item0021 = "スタミナが{0}回復します";
			/// <summary>
			/// Item name, then amount, with a \n after the name: ("A", 30) gives "Aを使用して", a
			/// newline, then "スタミナを30回復しました".
			/// </summary>
			public const string Item0022 = "{0}を使用して\nスタミナを{1}回復しました";
			public const string Item0023 = "スタミナが全回復しました ! ";
			public const string Item0024 = "ガシャチケットの確認ができます";
			public const string Item0025 = "アイテムがありません";
			public const string Item0026 = "スタミナが最大値まで回復しました";
			public const string Item0027 = "ガシャへ";
			public const string Item0028 = "トレーニングチケット";
			public const string Item0029 = "トレーニングチケットの確認ができます";
			public const string Item0030 = "トレーニング\nチケット";
			public const string Item0031 = "その他チケット";
			public const string Item0032 = "その他チケットの確認ができます";
			public const string Item0033 = "その他\nチケット";
			public const string Item0034 = "LIVEへ";
			public const string Item0035 = "スタミナが残った状態でアイテムを使用すると";
			/// <summary>
			/// The first tag covers the highlighted phrase; the text then switches to a second tag,
			/// with no [-], for the rest of the sentence. Item0037 follows the same pattern.
			/// </summary>
			public const string Item0036 = "[D33D98]残っていたスタミナを足した状態[FFFFFF]で回復します";
			public const string Item0037 = "[D33D99]残っていたスタミナを足した状態[FFFFFF]で回復しました";
			public const string Item0038 = "{0}まで使用可能";

			//----------------
			// Live
			//----------------
			public const string Live0001 = "ポーズ";
			public const string Live0002 = "戻るでLIVEを再開します";
			public const string Live0003 = "中断";	//戻る時に常に表示されるよね
			public const string Live0004 = "オプション";
			public const string Live0005 = "リタイア";
			public const string Live0006 = "LIVEリタイア";
			public const string Live0007 = "リタイアするとLIVEの報酬を\n獲得することができません\n\nよろしいですか？";
			public const string Live0008 = "コンティニュー";
			/// <summary>
			/// Both the count and 個 sit inside the lowercase tag: 50 gives
			/// "スタージュエルを[d33d98]50個[-]使って". The two \n\n pairs isolate the final question as its
			/// own paragraph.
			/// </summary>
			public const string Live0009 = "スタージュエルを[d33d98]{0}個[-]使って\nライフ全快でLIVEを再開します\n\nよろしいですか？";
			public const string Live0010 = "[e13939]所持スタージュエルが不足しています[-]";
			public const string Live0011 = "LIVEリタイア";
			public const string Live0012 = "リタイアするとLIVEの報酬を\n獲得することができません\n\nよろしいですか？";
			public const string Live0013 = "サポートメンバーは選択中の楽曲に対する発揮能力の高い順に、自動で編成されます。";
			public const string Live0014 = "また、ユニットのアイドルは重複して参加することはできません。また、ユニットのアイドルは重複して参加することはできません。";
			public const string Live0015 = "リタイア";
			public const string Live0016 = "作詞:";
			public const string Live0017 = "作曲:";
			public const string Live0018 = "コミュLIVEをスキップしますか?";
			public const string Live0019 = "練習LIVEをスキップしますか?";
			public const string Live0020 = "もう一度練習しますか？";
			public const string Live0021 = "{0}個";
			public const string Live0022 = "[e13939]{0}[-]個";
			/// <summary>
			/// The final tag opens after a blank line and has no closing [-], so it runs to the end
			/// of the string. Live0057 carries nearly the same wording without any tag.
			/// </summary>
			public const string Live0023 = "タイミング調整を破棄して\n調整開始前の画面に戻りますか？\n\n[ff7a7a]キャンセルした場合、タイミング調整を\n始めからやり直すことができます";
			public const string Live0024 = "リズムアイコンの判定タイミングを調整できます。\n下のマークが光るタイミングを参考に、\n音に合わせて画面をタップしてください。";
			public const string Live0025 = "\n\n再度調整を行いますか？\n\n[ff7a7a]調整は後からでも行えます[-]";
			public const string Live0026 = "説明";
			public const string Live0027 = "確認";
			public const string Live0028 = "開始";
			public const string Live0029 = "スキップ";
			public const string Live0030 = "タイミング調整";
			public const string Live0031 = "リズムアイコンの判定タイミングを調整しました。\n現在のタイミングを「テストLIVE」で確認できます。";
			public const string Live0032 = "0に戻す";
			public const string Live0033 = "テストLIVE";
			public const string Live0034 = "再調整する";
			public const string Live0035 = "設定を反映";
			/// <summary>
			/// Live0036–Live0044 each open a lowercase grey tag and never close it; Live0045 and
			/// Live0046 close theirs with [-]. The pages share the tag but not the closing.
			/// </summary>
			public const string Live0036 = "[2d2d2d]LIVEが始まるとラインに向けてリズムアイコンが流れてきます。";
			public const string Live0037 = "[2d2d2d]リズムアイコンがラインの中心に重なるタイミングで\nリズムアイコンをタップしましょう。";
			public const string Live0038 = "[2d2d2d]リズムアイコンをタイミングよくタップすることで\nスコアを獲得できます。\nスコアを獲得するとスコアゲージが溜まっていきます。";
			public const string Live0039 = "[2d2d2d]リズムアイコンをタップできなかったり、タイミングが外れて\nしまうとユニットのライフが減っていきます。ライフが0になると\nゲームオーバーになってしまうので気を付けましょう。";
			public const string Live0040 = "[2d2d2d]それでは、実際に練習してみましょう。";
			public const string Live0041 = "[2d2d2d]ラインで結ばれたリズムアイコンが出てきたら、\n同じタイミングでリズムアイコンをタップします。\nそれでは、練習してみましょう。";
			public const string Live0042 = "[2d2d2d]虹色の帯でつながったリズムアイコンが出てきたら、\nリズムアイコンがラインに重なっている間リズムアイコンを\nタップしつづけます。それでは、練習してみましょう。";
			public const string Live0043 = "[2d2d2d]虹色の帯でつながったリズムアイコンに矢印がついていた場合、\nリズムアイコンがラインに重なったタイミングで矢印の方向に\nフリックします。それでは、練習してみましょう。";
			public const string Live0044 = "[2d2d2d]これが最後の練習です。虹色の帯で結ばれた矢印のリズムアイコンが出てきたら、ラインにそってリズムアイコンをなぞるように\nフリックします。それでは、練習してみましょう。";
			public const string Live0045 = "[2d2d2d]LIVE中にアイドルの特技が発動することがあります。\n特技には、LIVEを有利に進める様々な効果があります。[-]\n[ff7a7a]\u30003D版では演出が異なります。[-]";
			public const string Live0046 = "[2d2d2d]それでは、LIVEにチャレンジしましょう。[-]";
			public const string Live0047 = "LIVEをスキップしますか?";
			public const string Live0048 = "ライフがゼロになってしまいました";

			/// <summary>
			/// The count and 個 share the tag, as in Live0009, and the \n splits the sentence after
			/// the comma.
			/// </summary>
			public const string Live0049 = "スタージュエルを[d33d98]{0}個[-]使えば、\nライフ全快でLIVEを再開できます";
			public const string Live0050 = "LIVE失敗";

			public const string Live0051 = "練習LIVEを再開します";
			public const string Live0052 = "本番LIVEを再開します";
			public const string Live0053 = "練習LIVEを終了しますか？";

			public const string Live0054 = "調整確認";
			public const string Live0055 = "タイミング調整結果";
			public const string Live0056 = "リトライ";
			public const string Live0057 = "タイミング調整を破棄して\nチュートリアルに戻りますか？\n\nキャンセルした場合、タイミング調整を\n始めからやり直すことができます";
			public const string Live0058 = "MV";
			public const string Live0059 = "音にあわせてタイミング調整を行うため、\nゲーム内の音量設定にかかわらず\nBGM、効果音が再生されます。";
			/// <summary>
			/// The tag here has eight hex characters rather than the six used by most entries;
			/// LiveSelect0101–LiveSelect0104 use the same form. The value ends with an ASCII "?".
			/// </summary>
			public const string Live0060 = "マニーを[D64498FF]{0}[-]を使用して\nGrooveを変更しますか?";


			//----------------
			// LiveResult
			//----------------
			public const string LiveResult0001 = "LIVE報酬";
			public const string LiveResult0002 = "所属アイドル数が上限に達しているため、プレゼントに送られました";
			public const string LiveResult0003 = "SCORE";
			public const string LiveResult0004 = "獲得アイテム";
			public const string LiveResult0005 = "[D33D98]{0}[-]ランククリア条件";
			public const string LiveResult0006 = "$none";	// 表示FALSEの場合がある
			public const string LiveResult0007 = "CLEAR";
			public const string LiveResult0008 = "[D33D98]{0}[-]回以上\nCLEAR";
			/// <summary>
			/// Name, an ASCII x, then a tagged count: ("A", 2) gives "Ax[D33D98]2[-]". Exchange043
			/// uses the × sign instead.
			/// </summary>
			public const string LiveResult0009 = "{0}x[D33D98]{1}[-]";	// スタミナ回復ドリンク使用時等
			public const string LiveResult0010 = "CLEAR報酬獲得";
			/// <summary>
			/// The grey tag contains a \n, so the label and the threshold sit on separate lines:
			/// 50000 gives "[2D2D2D]SCORE", a newline, then "[-][D33D98]50000[-][2D2D2D]以上[-]".
			/// </summary>
			public const string LiveResult0011 = "[2D2D2D]SCORE\n[-][D33D98]{0}[-][2D2D2D]以上[-]";
			/// <summary>
			/// {0:f2} is fixed-point with two decimals: 1.5 gives "1.50倍" and 2 gives "2.00倍". The
			/// decimal separator comes from the current culture, so a comma-decimal culture would
			/// print "1,50倍".
			/// </summary>
			public const string LiveResult0012 = "{0:f2}倍";
			public const string LiveResult0013 = "アイテム所持数が上限に達しているため、受け取れませんでした。";
			public const string LiveResult0014 = "$none";
			public const string LiveResult0015 = "COMBO";
			public const string LiveResult0016 = "[2D2D2D]{0}/{1}[-]";
			public const string LiveResult0017 = "同僚申請";
			public const string LiveResult0018 = "[3DA1FF]{0}[-][2D2D2D]/{1}[-]";
			public const string LiveResult0019 = "+{0}";
			public const string LiveResult0020 = "[D33D98]{0}[-][2D2D2D]COMBO\n達成[-]";
			public const string LiveResult0021 = "[D33D98]{0}[-][2D2D2D]回以上\nCLEAR[-]";
			/// <summary>
			/// {0:#,0} groups thousands and drops decimals: 1234567 gives "[2D2D2D]1,234,567[-]", 0
			/// gives "0", and 12.7 rounds to "13". The group separator comes from the current
			/// culture.
			/// </summary>
			public const string LiveResult0022 = "[2D2D2D]{0:#,0}[-]";
			public const string LiveResult0023 = "獲得ボーナス";
			public const string LiveResult0024 = "{0}/{1}";
			public const string LiveResult0025 = "チュートリアルでは達成報酬を獲得できません。";
			public const string LiveResult0026 = "チュートリアルでは同僚申請できません";
			public const string LiveResult0027 = "LIVEに成功するとクリア報酬を獲得できます。\nクリア報酬では、プロデューサー経験値やマニー等の獲得に加えて、\n新たなアイドルが所属してくれます。";
			public const string LiveResult0028 = "また、ゲストとして参加したアイドルの担当プロデューサーに同僚申請を\n行うことができます。";
			public const string LiveResult0029 = "LIVEに成功したアイドルは親愛度が上がります。\n親愛度が最大になるとアイドルのステータスがUPします。";
			public const string LiveResult0030 = "LIVEに参加するとアイドル毎にファン人数が増加します。\nファン人数が一定に達するとアイドルとのメモリアルコミュが解放\nされます。";
			public const string LiveResult0031 = "タイミング調整確認";
			public const string LiveResult0032 = "リズムアイコンのタイミングが\n合わない場合は調整ができます\n\n\n  タイミングを調整しますか？";
			public const string LiveResult0033 = "LIVEに成功するとLIVE結果が表示されます。\nLIVE結果では、タップ評価の判定やLIVEで獲得した「SCORE」、\nLIVE中の「MAX COMBO」を確認できます。";
			public const string LiveResult0034 = "また、SCOREやCOMBO数、LIVEのクリア回数に応じて達成報酬を\n獲得できます。LIVEには何度でも挑戦できるので、FULL COMBOや\nHIGH SCOREを目指して頑張りましょう ! ";
			public const string LiveResult0035 = "先ほど行ったLIVEの練習は、LIVE設定より再度プレイすることが\nできます。LIVEが難しいと感じた時は、再度練習してみることをおすすめします。";
			public const string LiveResult0036 = "[FFFFFF]SCORE[-][D33D98]{0}[-][FFFFFF]以上[-]";
			public const string LiveResult0037 = "[D33D98]{0}[-][FFFFFF]COMBO達成[-]";
			public const string LiveResult0038 = "[D33D98]{0}[-][FFFFFF]回以上CLEAR[-]";
			/// <summary>
			/// Three slots, with only the middle one highlighted: ("A", 3, "個") gives "[FFFFFF]A[-]
			/// [D33D98]3[-][FFFFFF]個[-]".
			/// </summary>
			public const string LiveResult0039 = "[FFFFFF]{0}[-] [D33D98]{1}[-][FFFFFF]{2}[-]";
			public const string LiveResult0040 = "[D33D98]{0}[-][FFFFFF]友情pt[-]";
			public const string LiveResult0041 = "[D33D98]{0}[-][FFFFFF]マニー[-]";
			public const string LiveResult0042 = "[FFFFFF]スタージュエル[-] [D33D98]{0}[-][FFFFFF]個[-]";
			/// <summary>
			/// The first slot is wrapped in corner brackets 「」 and both slots are tagged: ("A",
			/// "B") gives "「[D33D98]A[-]」の", a newline, then "[D33D98]B[-]を解放".
			/// </summary>
			public const string LiveResult0043 = "「[D33D98]{0}[-]」の\n[D33D98]{1}[-]を解放";
			public const string LiveResult0044 = "$none";	// rank未表示

			public const string LiveResult0045 = "$none";	// 獲得アイテムFALSE
			public const string LiveResult0046 = "[E13939]{0}[-][2D2D2D]/{1}[-]";
			public const string LiveResult0047 = "[2D2D2D]([-][3DA1FF]+{0}[-][2D2D2D])[-]";
			/// <summary>
			/// Identical to LiveResult0047 apart from a leading \n, which pushes the bracketed
			/// bonus onto its own line.
			/// </summary>
			public const string LiveResult0048 = "\n[2D2D2D]([-][3DA1FF]+{0}[-][2D2D2D])[-]";
			public const string LiveResult0049 = "[2D2D2D]{0}[-]";
			public const string LiveResult0050 = "スタミナが全回復しました ! ";
			/// <summary>
			/// Mixes tags around a \n and a tagged slot: "A" places the name alone on the middle
			/// line between two white runs.
			/// </summary>
			public const string LiveResult0051 = "[FFFFFF]あなたとの絆パワーで[-]\n[D33D98]{0}[-][FFFFFF]が\n秘めた能力を発揮しました ! [-]";
			public const string LiveResult0052 = "LIVE新規解放";
			public const string LiveResult0053 = "ランクアップ報酬";
			public const string LiveResult0054 = "C";
			public const string LiveResult0055 = "B";
			public const string LiveResult0056 = "A";
			public const string LiveResult0057 = "S";

			public const string LiveResult0058 = "「[D33D98]{0}[-]」の[D33D98]{1}[-]を解放 ! \nコミュを達成して新たな楽曲を解放しよう ! ";
			public const string LiveResult0059 = "PRP達成報酬";
			public const string LiveResult0060 = "[D33D98]ルームアイテム[-]の\n[D33D98]{0}[-]";
			public const string LiveResult0061 = "タイミング\n調整へ";
			/// <summary>
			/// The plus sign is literal: 3 gives "(+3)", and -3 would give "(+-3)".
			/// </summary>
			public const string LiveResult0062 = "(+{0})";
			public const string LiveResult0063 = "{0} COMBO";
			/// <summary>
			/// An ASCII space sits between the number and 回: 5 gives "5 回".
			/// </summary>
			public const string LiveResult0064 = "{0} 回";
			public const string LiveResult0065 = "[D33D98]残っていたスタミナを足した状態[FFFFFF]で回復しました";
			/// <summary>
			/// LiveResult0066 and LiveResult0067 are one sentence split across two constants. The
			/// first ends mid-clause, and neither closes its tag, so they read correctly only when
			/// shown together in that order.
			/// </summary>
			public const string LiveResult0066 = "[FF7A7A]プロデューサーLvが10以上になると、残っていた";
			public const string LiveResult0067 = "[FF7A7A]スタミナを足した状態で回復できるようになります";
			public const string LiveResult0068 = "上限に達しているため、受け取れない報酬がありました。";
			public const string LiveResult0069 = "所属アイドル数が上限に達しているため、プレゼントに送られました。";
			public const string LiveResult0070 = "アイテム所持数が上限に達しているため、受け取れませんでした。";
			public const string LiveResult0071 = "マニーが上限に達しているため、受け取れませんでした。";
			public const string LiveResult0072 = "友情ptが上限に達しているため、受け取れませんでした。";
			//----------------
			// LiveSelect
			//----------------
			public const string LiveSelect0001 = "ユニット確認";
			public const string LiveSelect0002 = "このユニットでLIVEを開催します";
			public const string LiveSelect0003 = "ゲスト選択";
			public const string LiveSelect0004 = "LIVEに参加するゲストを選択します";
			/// <summary>
			/// A tagged name, then a grey label: "A" gives "[D33D98]A[-][2D2D2D]楽曲ランキング[-]".
			/// LiveSelect0006 uses the same shape.
			/// </summary>
			public const string LiveSelect0005 = "[D33D98]{0}[-][2D2D2D]楽曲ランキング[-]";
			public const string LiveSelect0006 = "[D33D98]{0}[-][2D2D2D]達成報酬一覧[-]";
			public const string LiveSelect0007 = "プレイできない楽曲です";

			public const string LiveSelect0008 = "PRP";
			public const string LiveSelect0009 = "目標を達成すると報酬は自動でプレゼントに送られます";
			public const string LiveSelect0010 = "タッチすると獲得報酬が確認できます";

			public const string LiveSelect0011 = "サポートメンバー";
			public const string LiveSelect0012 = "サポートメンバー確認";
			/// <summary>
			/// The percent sign is inside the tag: 50 gives "[D33D98]50%[-]" within the bracketed
			/// sentence. Two \n breaks split the text into three lines.
			/// </summary>
			public const string LiveSelect0013 = "サポートメンバーは、楽曲にあわせて、\n[D33D98]総アピール値が最大[-]になるよう自動で編成されます。\n(サポートメンバーは能力の[D33D98]{0}%[-]が発揮されます。)";
			public const string LiveSelect0014 = "データが存在しません。";
			public const string LiveSelect0015 = "サポート可能なアイドルがいません";
			/// <summary>
			/// A bare suffix with no slot: a rank of 3 followed by this value reads "3位".
			/// </summary>
			public const string LiveSelect0016 = "位";
			public const string LiveSelect0017 = "設定なし";
			public const string LiveSelect0018 = "PRPとは？";

			public const string LiveSelect0019 = "通常";
			public const string LiveSelect0020 = "限定";

			public const string LiveSelect0021 = "LIVE開始";
			/// <summary>
			/// The minus sign is literal inside the parentheses: (100, 5) gives
			/// "[2D2D2D]100[-][E13939](-5)[-]", and a negative second argument would print "(--5)".
			/// LiveSelect0157 uses the same shape with a different first tag.
			/// </summary>
			public const string LiveSelect0022 = "[2D2D2D]{0}[-][E13939](-{1})[-]";
			/// <summary>
			/// Only "Lv." is tagged; the number follows untagged: 20 gives "[FFFF00]Lv.[-]20".
			/// </summary>
			public const string LiveSelect0023 = "[FFFF00]Lv.[-]{0}";
			public const string LiveSelect0024 = "特技名";
			public const string LiveSelect0025 = "特技効果";
			public const string LiveSelect0026 = "楽曲ダウンロード確認";
			public const string LiveSelect0027 = "楽曲データをダウンロードします\nよろしいですか？";
			public const string LiveSelect0028 = "楽曲情報";
			public const string LiveSelect0029 = "LIVEでは、選択した楽曲や難易度に応じてスタミナを消費します。\nそれでは、使用する楽曲を選択してLIVEを開始しましょう。";
			public const string LiveSelect0030 = "ユニット確認画面ではLIVEに参加するメンバーを確認できます。\nユニットに編成されていないメンバーもサポートメンバーと\nして、LIVEに参加してくれます。";
			public const string LiveSelect0031 = "ユニットのセンターに選んだアイドルはセンター効果が発揮されます。\nセンター効果はアピール値のアップなど、LIVEで有利になる効果を\n持ちます。";
			public const string LiveSelect0032 = "ユニットの合計アピール値が高いほど、高いSCOREを獲得できます。\nそれでは、LIVEを開始しましょう。";
			public const string LiveSelect0033 = "ゲスト選択では、LIVEに参加するゲストを選択できます。\n参加したゲストに応じて、LIVEでのアピール値の増加やセンター効果が\n発揮されます。\nそれでは、ゲストを選択しましょう。";
			/// <summary>
			/// The 0 is a literal digit inside a tag, not a slot; it always shows zero.
			/// </summary>
			public const string LiveSelect0034 = "[FFFFFF]0[-]";
			public const string LiveSelect0035 = "[D33D98]{0}[-]";
			public const string LiveSelect0036 = "達成済み";
			public const string LiveSelect0037 = "[D33D98]{0}個[-]";
			public const string LiveSelect0038 = "[D33D98]{0}マニー[-]";
			public const string LiveSelect0039 = "[D33D98]{0}枚[-]";
			public const string LiveSelect0040 = "[2D2D2D]楽曲[-][D33D98]{0}[-]";
			public const string LiveSelect0041 = "対象曲";
			public const string LiveSelect0042 = "目標一覧";
			public const string LiveSelect0043 = "LIVE再開確認";
			public const string LiveSelect0044 = "前回のLIVEでエラーが発生したため、\nもう一度はじめからLIVEを再開できます。\n（スタミナは消費しません）\n\nLIVEを再開しますか？";
			public const string LiveSelect0045 = "詳細";
			public const string LiveSelect0046 = "LIVEを再開せず、ホーム画面へ移動します。\nここでLIVEを再開しなかった場合、\nあとからLIVEを再開することはできません。\n（消費したスタミナも回復しません）\n\n本当によろしいですか？";
			public const string LiveSelect0047 = "城ヶ崎美嘉";
			public const string LiveSelect0048 = "スタミナが不足しています";
			/// <summary>
			/// The rule it describes, where the total is the sum of the ten best per-song values,
			/// exists only as prose; no constant encodes the count of ten. Blank lines from \n\n
			/// split it into paragraphs, and it ends with a spaced " ! ".
			/// </summary>
			public const string LiveSelect0049 = "PRP（プロデューサーレーティングポイント）とは、\nあなたのプロデューサーとしての手腕を示す指標です。\n\n楽曲毎に、LIVEで達成した\nSCOREに応じて「楽曲PRP」が記録され、\n上位10曲分の合計が、\n現在の「PRP」となります。\n\nPRP達成報酬を目指して、\nリズムゲームの腕を磨きましょう。\nユニットのアピール値も重要になりますから、\nアイドル達のレッスンも忘れずに ! ";
			public const string LiveSelect0050 = "ダウンロード";
			/// <summary>
			/// LiveSelect0051–LiveSelect0054 differ only in the type word. Each puts the percent
			/// sign inside the tag: 30 gives "[D33D98]30%[-]" between the grey phrases.
			/// </summary>
			public const string LiveSelect0051 = "[2D2D2D]キュートアイドルアピール[-][D33D98]{0}%[-][2D2D2D]アップ[-]";
			public const string LiveSelect0052 = "[2D2D2D]クールアイドルアピール[-][D33D98]{0}%[-][2D2D2D]アップ[-]";
			public const string LiveSelect0053 = "[2D2D2D]パッションアイドルアピール[-][D33D98]{0}%[-][2D2D2D]アップ[-]";
			public const string LiveSelect0054 = "[2D2D2D]全アイドルアピール[-][D33D98]{0}%[-][2D2D2D]アップ[-]";
			public const string LiveSelect0055 = "合計";
			public const string LiveSelect0056 = "詳細";
			public const string LiveSelect0057 = "[2D2D2D]{0}([-][3DA1FF]+{1}[-][2D2D2D])[-]";
			public const string LiveSelect0058 = "ユニット";
			public const string LiveSelect0059 = "サポメン";
			public const string LiveSelect0060 = "総ボーナス";
			public const string LiveSelect0061 = "タイプボーナス";

			/// <summary>
			/// Begins with an ASCII space. The five-member requirement appears twice in the wording
			/// but is not stored as a number anywhere here.
			/// </summary>
			public const string LiveSelect0062 = " ユニットが5人未満のため、LIVEを開始できません\nアイドル編成で5人のユニットを編成してください";
			/// <summary>
			/// LiveSelect0063 and LiveSelect0064 wrap OFF and ON in different tags, so the two
			/// states differ in both text and markup.
			/// </summary>
			public const string LiveSelect0063 = "[2D2D2D]OFF[-]";
			public const string LiveSelect0064 = "[D33D98]ON[-]";

			public const string LiveSelect0065 = "通常";
			public const string LiveSelect0066 = "ソロver";
			public const string LiveSelect0067 = "このユニットでMVを再生します";
			public const string LiveSelect0068 = "MV再生";

			public const string LiveSelect0069 = "優先するタイプ";
			public const string LiveSelect0070 = "獲得マニーアップ ! ";
			public const string LiveSelect0071 = "獲得経験値アップ ! ";
			public const string LiveSelect0072 = "獲得親愛度アップ ! ";
			public const string LiveSelect0073 = "獲得ファン数アップ ! ";
			public const string LiveSelect0074 = "スタミナ消費1/2";
			public const string LiveSelect0075 = "ランキングの反映には時間がかかる場合があります。";
			public const string LiveSelect0076 = "LIVE結果再送信";
			public const string LiveSelect0077 = "LIVE結果送信時にエラーが発生しました。\n再度LIVE結果を送信しますか？\n\n※送信しなかった場合は前回のLIVE結果は反映されず、\nホーム画面へ移動します。";
			public const string LiveSelect0078 = "ここでLIVE結果を送信しなかった場合、\n前回のLIVE結果は反映されません。\n（消費したスタミナも回復しません）\n\n本当によろしいですか？";
			public const string LiveSelect0079 = "LIVE結果再送信成功";
			public const string LiveSelect0080 = "LIVE結果の再送信に成功しました。\n\n※各種報酬は既に付与されています。";
			public const string LiveSelect0081 = "LIVE結果破棄確認";
			public const string LiveSelect0082 = "イベント";
			public const string LiveSelect0083 = "前回のLIVEでエラーが発生したため、\nもう一度はじめからLIVEを再開できます。\n（イベントアイテムは消費しません）\n\nLIVEを再開しますか？";
			public const string LiveSelect0084 = "ここでLIVE結果を送信しなかった場合、\n前回のLIVE結果は反映されません。\n（消費したイベントアイテムも戻ってきません）\n\n本当によろしいですか？";
			public const string LiveSelect0085 = "LIVEを再開せず、ホーム画面へ移動します。\nここでLIVEを再開しなかった場合、\nあとからLIVEを再開することはできません。\n（消費したイベントアイテムも戻ってきません）\n\n本当によろしいですか？";
			public const string LiveSelect0086 = "トレチケタイム終了まで";
			public const string LiveSelect0087 = "トレチケタイム開始まで";
			public const string LiveSelect0088 = "イベントの中断データがあります。\nイベントを再開しますか？";
			public const string LiveSelect0089 = "イベントを再開せず、ホーム画面へ移動します。\nここでイベントを再開しなかった場合、\nあとからイベントを再開することはできません。\n（消費したスタミナも回復しません）\n\n本当によろしいですか？";
			public const string LiveSelect0090 = "イベント再開確認";
			public const string LiveSelect0091 = "LIVE失敗した状態でアプリが終了しました。\nLIVE失敗時の画面に戻りますか？";
			public const string LiveSelect0092 = "LIVE中にアプリが終了しました。\n途中からLIVEを再開しますか？\n（スタミナは消費しません）";
			public const string LiveSelect0093 = "LIVE中にアプリが終了しました。\n途中からLIVEを再開しますか？\n（イベントアイテムは消費しません）";

			/// <summary>
			/// One \n splits the sentence; there is no slot.
			/// </summary>
			public const string LiveSelect0100 = "Grooveを変更すると、必ず違うタイプの\nGrooveが選ばれます。";
			public const string LiveSelect0101 = "[000000FF]リハーサル[-][D64498FF]ON[-]";
			public const string LiveSelect0102 = "[000000FF]リハーサルOFF[-]";
			public const string LiveSelect0103 = "リハーサルLIVE確認";
			/// <summary>
			/// Starts with two ASCII spaces, and the ticket count "1" is a fixed literal inside its
			/// tag, not a slot.
			/// </summary>
			public const string LiveSelect0104 = "  リハーサルチケット[D64498FF]1[-]枚使用して\nリハーサルLIVEを開始しますか?";
			public const string LiveSelect0105 = "LIVE報酬は獲得できません";
			public const string LiveSelect0106 = "スタミナは消費しません";
			public const string LiveSelect0107 = "リハーサル開始";
			public const string LiveSelect0108 = "キャンセル";
			public const string LiveSelect0109 = "[FF7A7A]{0}[-]枚";
			public const string LiveSelect0110 = "{0}枚";
			public const string LiveSelect0111 = "リハーサル\n開始";
			public const string LiveSelect0112 = "このユニットでリハーサルを開始します";
			public const string LiveSelect0113 = "リハーサルに参加するゲストを選択します";
			public const string LiveSelect0114 = "リハーサル再開確認";
			public const string LiveSelect0115 = "前回のリハーサルでエラーが発生したため、\nもう一度はじめからリハーサルを再開できます。\n（リハーサルチケットは消費しません）\n\nリハーサルを再開しますか？";
			public const string LiveSelect0116 = "リハーサル中にアプリが終了しました。\n途中からリハーサルを再開しますか？\n（リハーサルチケットは消費しません）";
			public const string LiveSelect0117 = "ソロver";
			/// <summary>
			/// The four ASCII spaces after the \n are literal padding on the second line.
			/// </summary>
			public const string LiveSelect0118 = "イベント\n    ver";
			public const string LiveSelect0119 = "タップして編成";
			public const string LiveSelect0120 = "対象の楽曲はありません";
			public const string LiveSelect0121 = "全タイプ曲";
			public const string LiveSelect0122 = "キュート曲";
			public const string LiveSelect0123 = "クール曲";
			public const string LiveSelect0124 = "パッション曲";
			public const string LiveSelect0125 = "未CLEAR";
			public const string LiveSelect0126 = "SCORE S未達成";
			public const string LiveSelect0127 = "COMBO S未達成";
			public const string LiveSelect0128 = "CLEAR S未達成";
			public const string LiveSelect0129 = "全楽曲";
			public const string LiveSelect0130 = "デフォルト順";
			public const string LiveSelect0131 = "楽曲名順";
			public const string LiveSelect0132 = "楽曲Lv順";
			public const string LiveSelect0133 = "ハイスコア順";
			public const string LiveSelect0134 = "フィルター";
			public const string LiveSelect0135 = "ソート";
			/// <summary>
			/// LiveSelect0136–LiveSelect0138 repeat LiveSelect0126–LiveSelect0128 with a \n before
			/// 未達成. They are separate keys for the one-line and two-line forms.
			/// </summary>
			public const string LiveSelect0136 = "SCORE S\n未達成";
			public const string LiveSelect0137 = "COMBO S\n未達成";
			public const string LiveSelect0138 = "CLEAR S\n未達成";
			public const string LiveSelect0139 = "カテゴリー選択";
			public const string LiveSelect0140 = "難易度選択";
			public const string LiveSelect0141 = "リハーサル";
			public const string LiveSelect0142 = "全て";
			public const string LiveSelect0143 = "CLEAR回数順";
			public const string LiveSelect0144 = "最近プレイ\nした順";
			public const string LiveSelect0145 = "ノーツ数順";
			/// <summary>
			/// A single ASCII question mark with no slot; braces are the only special characters in
			/// composite formatting, so it also formats safely.
			/// </summary>
			public const string LiveSelect0146 = "?";
			public const string LiveSelect0147 = "ランダム条件設定";
			public const string LiveSelect0148 = "条件決定ボタンを押した時点で\nスタミナが消費されます";
			/// <summary>
			/// LiveSelect0149–LiveSelect0153 repeat the texts of LiveSelect0121–LiveSelect0124 and
			/// LiveSelect0129 as separate keys.
			/// </summary>
			public const string LiveSelect0149 = "全タイプ曲";
			public const string LiveSelect0150 = "キュート曲";
			public const string LiveSelect0151 = "クール曲";
			public const string LiveSelect0152 = "パッション曲";
			public const string LiveSelect0153 = "全楽曲";
			public const string LiveSelect0154 = "LIVE再開確認";
			/// <summary>
			/// Uses ASCII parentheses around the final note, and has two \n breaks.
			/// </summary>
			public const string LiveSelect0155 = "ぴにゃランダム抽選後\nライブ開始前にアプリが終了しました。\n再開しますか？(スタミナは消費しません)";
			public const string LiveSelect0156 = "再開確認";
			public const string LiveSelect0157 = "[FFFFFF]{0}[-][E13939](-{1})[-]";
			public const string LiveSelect0158 = "対象となる楽曲が存在しません。";
			public const string LiveSelect0159 = "全て選択";
			public const string LiveSelect0160 = "全て解除";
			public const string LiveSelect0161 = "条件決定";
			public const string LiveSelect0162 = "ユニット変更";
			public const string LiveSelect0163 = "ぴにゃリクエスト";
			/// <summary>
			/// Ends with a trailing \n, so text placed after it, such as LiveSelect0165, starts on
			/// a new line.
			/// </summary>
			public const string LiveSelect0164 = "本機能はランダムで楽曲が選択されます。\n次に表示される画面で「条件決定」をタップするとスタミナが消費されます。\n";
			public const string LiveSelect0165 = "[E75C5C]選曲のやり直しはできませんのでご注意ください。[-]";
			//----------------
			// LoginBonus
			//----------------
			public const string LoginBonus0001 = "今日のログインボーナス\nはこちらです ! ";
			public const string LoginBonus0002 = "明日はこちらが\nもらえますよ ! ";
			public const string LoginBonus0003 = "キャンペーンを開催中\nです ! ";
			/// <summary>
			/// Two slots, with only the count tagged, and ends with "!  ! " containing a double
			/// ASCII space: ("A", 50) gives "Aとして", a newline, "スタージュエル[D33D98]50[-]個を", a newline,
			/// then the closing line.
			/// </summary>
			public const string LoginBonus0004 = "{0}として\nスタージュエル[D33D98]{1}[-]個を\n獲得しました !  ! ";
			public const string LoginBonus0005 = "{0}として\n{1}を\n獲得しました !  ! ";
			public const string LoginBonus0006 = "{0}を\n獲得しました ! ";
			/// <summary>
			/// Uses the angle-bracket &lt;color=#…&gt;…&lt;/color&gt; form of Unity rich text
			/// instead of the square-bracket tags used elsewhere. LoginBonus0008 gives nearly the
			/// same sentence in square-bracket form on one line.
			/// </summary>
			public const string LoginBonus0007 = "スタージュエル<color=#D33D98>{0}</color>個を\n獲得しました !  ! ";
			public const string LoginBonus0008 = "スタージュエル[D33D98]{0}[-]個を獲得しました !  !";
			public const string LoginBonus0009 = "{0}友情pt";
			/// <summary>
			/// Name, then a tagged count, with a \n after the name: ("A", 3) gives "Aを", a newline,
			/// then "[D33D98]3[-]個獲得しました ! ". LoginBonus0012 is the one-line form.
			/// </summary>
			public const string LoginBonus0010 = "{0}を\n[D33D98]{1}[-]個獲得しました ! ";
			public const string LoginBonus0011 = "{0}を獲得しました ! ";
			public const string LoginBonus0012 = "{0}を[D33D98]{1}[-]個獲得しました ! ";
			public const string LoginBonus0013 = "スタージュエル";
			public const string LoginBonus0014 = "1周年カウントダウン";
			public const string LoginBonus0015 = "1年間の思い出を振り返ってみましょう";
			//----------------
			// Mail
			//----------------
			public const string Mail0001 = "お知らせ";
			public const string Mail0002 = "受け取った手紙を確認できます";
			//----------------
			// Menu
			//----------------
			public const string Menu0001 = "ショップ";
			public const string Menu0002 = "アイテム";
			public const string Menu0003 = "アルバム";
			public const string Menu0004 = "アイドル\nトピックス";
			public const string Menu0005 = "プロデューサー\nランク";
			public const string Menu0006 = "プロフィール";
			public const string Menu0007 = "同僚";
			public const string Menu0008 = "サポート";
			public const string Menu0009 = "ヘルプ";
			public const string Menu0010 = "システム設定";
			public const string Menu0011 = "利用規約";
			public const string Menu0012 = "タイトルへ\n戻る";
			public const string Menu0013 = "実績";
			public const string Menu0014 = "データ\n引き継ぎ";
			public const string Menu0015 = "Game Centerは利用できません\nプレイヤーがサインインしていないか\n通信に失敗しました";
			public const string Menu0016 = "サインイン";
			public const string Menu0017 = "サインアウト";
			public const string Menu0018 = "サウンドデータクリア";
			public const string Menu0019 = "楽曲";
			public const string Menu0020 = "別ver";

			public const string Menu0021 = "サウンドデータクリア";
			public const string Menu0022 = "データ\nクリア";
			public const string Menu0023 = "全て選択";
			/// <summary>
			/// Appends a lowercase "ver" to the slot: "A" gives "Aver" with no space.
			/// </summary>
			public const string Menu0024 = "{0}ver";
			public const string Menu0025 = "サウンドデータ\nクリア"; //モーダルボタン
			public const string Menu0026 = "サウンドデータクリア確認";
			public const string Menu0027 = "サウンドデータクリアした楽曲は\nプレイの際に再度データをダウンロードします。\n通信状況によりダウンロードに時間がかかる場合があります。\n\n選択した楽曲のサウンドデータをクリアしてもよろしいですか？";
			public const string Menu0028 = "イベントver";

			public const string Menu0029 = "称号";
			public const string Menu0030 = "プロデュース\nノート";
			public const string Menu0031 = "名刺";

			public const string Menu0032 = "サウンドデータ\n管理";
			public const string Menu0033 = "サウンドデータ管理";
			public const string Menu0034 = "データクリア";
			public const string Menu0035 = "ダウンロード";
			public const string Menu0036 = "サウンドデータダウンロード確認";
			/// <summary>
			/// An ASCII space precedes the slot and "MB" follows with none: 12.5 gives "最大 12.5MB".
			/// No precision is set, so the value passed controls the digits shown.
			/// </summary>
			public const string Menu0037 = "最大 {0}MB の通信を行います。\n\n通信状況によりダウンロードに時間がかかる場合があります。\n\n選択した楽曲のサウンドデータをダウンロードしてもよろしいですか？";
			public const string Menu0038 = "全て解除";
			public const string Menu0039 = "サウンドデータの削除が完了しました。";
			public const string Menu0040 = "サウンドデータのダウンロードが完了しました。";
			//----------------
			// ミッション
			//----------------
			public const string Mission0001 = "ミッション";
			public const string Mission0002 = "ミッションクリアで報酬が獲得できます";
			public const string Mission0003 = "全て受け取る場合は最大20件までとなります。";	//ミッション共通
			public const string Mission0004 = "ミッション達成数";
			public const string Mission0005 = "デイリー";
			public const string Mission0006 = "ウィークリー";
			public const string Mission0007 = "ノーマル";
			public const string Mission0008 = "期間限定";
			public const string Mission0009 = "現在開催中の期間限定ミッションはありません";
			public const string Mission0010 = "ミッション詳細";
			public const string Mission0011 = "進捗";
			public const string Mission0012 = "報酬";
			public const string Mission0013 = "報酬受け取り";
			public const string Mission0014 = "以下の報酬をプレゼントに送りました。";
			public const string Mission0015 = "ミッション達成 ! ";
			public const string Mission0016 = "以下のミッションをクリアしました !";	//ミッション達成
			public const string Mission0017 = "[FF7A7A]報酬はミッション画面にてお受取りください[-]";
			public const string Mission0018 = "ミッションへ";	//返事画面のタイトル。
			public const string Mission0019 = "チャレンジ\nする";				//ミッション選択画面
			/// <summary>
			/// Gacha0127 and Profile0026 hold the same one-slot template as separate keys.
			/// </summary>
			public const string Mission0020 = "あと{0}";
			public const string Mission0021 = "特別なお仕事をクリアして\n報酬を獲得しましょう ! ";	//ミッション受け取り返事1
			public const string Mission0022 = "詳細";
			/// <summary>
			/// Mission0023–Mission0026 are small templates around a tagged value. This one tags two
			/// joined slots: (3, "個") gives "[D33D98]3個[-]".
			/// </summary>
			public const string Mission0023 = "[D33D98]{0}{1}[-]";
			/// <summary>
			/// Three slots with only the middle one tagged: ("A", 3, "個") gives "A [D33D98]3[-]個".
			/// </summary>
			public const string Mission0024 = "{0} [D33D98]{1}[-]{2}";
			public const string Mission0025 = "[D33D98]{0}[-] {1}";
			public const string Mission0026 = "[D33D98]{0}[-]";
			public const string Mission0027 = "ミッション内容";
			public const string Mission0028 = "あと00秒";
			public const string Mission0029 = "[D33D98]{0}個[-]";
			public const string Mission0030 = "[D33D98]{0}マニー[-]";
			public const string Mission0031 = "[D33D98]{0}友情pt[-]";
			public const string Mission0032 = "スタージュエル [D33D98]{0}個[-]";
			public const string Mission0033 = "[D33D98]楽曲[-]";
			public const string Mission0034 = "[D33D98]コミュ[-]";
			public const string Mission0035 = "[D33D98]称号[-]";
			public const string Mission0036 = "[D33D98]アイドル[-]";
			/// <summary>
			/// Two \n breaks make three fixed lines; the … is the single horizontal-ellipsis
			/// character U+2026.
			/// </summary>
			public const string Mission0037 = "君に仕事を頼みたい。\n悪くない内容だと思うが…\n受けてくれるな？";
			public const string Mission0038 = "以下のコミュが解放されました。";
			public const string Mission0039 = "以下の楽曲が解放されました。";
			public const string Mission0040 = "以下の報酬を受け取りました。";
			public const string Mission0041 = "有能すぎるのも困りもの\nだな。\n君が次来るときまでに\n仕事を用意しておこう。"; //日課
			public const string Mission0042 = "プレゼントへ";
			public const string Mission0043 = "達成状況";

			public const string Mission0044 = "[FF7A7A]報酬はプレゼントに送られました[-]";
			public const string Mission0045 = "ミッション達成報酬がプレゼントに送られました。";
			public const string Mission0046 = "楽曲がプレイ可能になりました。";
			public const string Mission0047 = "宝くじチケットを獲得しました。";
			public const string Mission0048 = "特設ページへ";

			//----------------
			// 名刺
			//----------------
			public const string NameCard0001 = "名刺";
			public const string NameCard0002 = "名刺編集";
			public const string NameCard0003 = "名刺交換";
			public const string NameCard0004 = "名刺一覧";
			public const string NameCard0005 = "交換依頼";
			public const string NameCard0006 = "名刺設定";

			public const string NameCard0007 = "名刺を作成してください";
			/// <summary>
			/// A tagged phrase is embedded mid-sentence across line breaks; three \n characters
			/// give four lines.
			/// </summary>
			public const string NameCard0008 = "こちらの機能は、名刺が作成されている\n場合のみ利用できます。\n名刺の作成は名刺ページトップの[D33D98]名刺編集[-]\nから行う事ができます。";

			public const string NameCard0009 = "交換依頼設定";
			public const string NameCard0010 = "送られてきた名刺交換依頼に対しての設定を行います";
			public const string NameCard0011 = "交換依頼一覧画面で確認";
			public const string NameCard0012 = "自動で交換";
			public const string NameCard0013 = "同僚のみ自動で交換";
			public const string NameCard0014 = "自動で拒否";

			public const string NameCard0015 = "名刺配布設定";
			public const string NameCard0016 = "プロフィール画面での名刺配布設定が行えます。\nONにすると、他のプロデューサーがあなたの名刺を受取れるようになります。";
			public const string NameCard0017 = "名刺を配布する";

			public const string NameCard0018 = "レイアウト";
			public const string NameCard0019 = "コメント";
			public const string NameCard0020 = "表示切り替え";
			public const string NameCard0021 = "プロフィール配置設定";
			public const string NameCard0022 = "左寄せ";
			public const string NameCard0023 = "右寄せ";
			public const string NameCard0024 = "背景設定";
			public const string NameCard0025 = "一覧";
			public const string NameCard0026 = "アイドル画像設定";
			public const string NameCard0027 = "初期化";
			public const string NameCard0028 = "元に戻す";
			public const string NameCard0029 = "保存";
			public const string NameCard0030 = "変更";
			public const string NameCard0031 = "設定";
			public const string NameCard0032 = "アイドル全画面設定";
			public const string NameCard0033 = "称号設定";

			public const string NameCard0034 = "コメント編集";
			public const string NameCard0035 = "ステータス表示";

			public const string NameCard0036 = "PRP";
			public const string NameCard0037 = "PLv";
			public const string NameCard0038 = "プロデューサー\nランク";
			public const string NameCard0039 = "名刺ID";
			public const string NameCard0040 = "合計ファン数";
			public const string NameCard0041 = "ゲームID";

			public const string NameCard0042 = "アイドル画像表示";
			public const string NameCard0043 = "アイドル画像";

			public const string NameCard0044 = "背景一覧";
			public const string NameCard0045 = "獲得済の称号の中から、名刺に設定する称号を最大2つまで選択できます";

			public const string NameCard0046 = "ページ移動確認";
			public const string NameCard0047 = "編集内容が保存されていません。\n本当に名刺ページにもどりますか？";
			public const string NameCard0048 = "[FF7A7A]名刺の変更は保存されません[-]";

			public const string NameCard0049 = "全画面編集";
			/// <summary>
			/// The \n falls inside the word 調整, splitting it across lines. The break is literal and
			/// does not follow any wrapping rule.
			/// </summary>
			public const string NameCard0050 = "名刺画面をスワイプすると、位置を調\n整できます";

			public const string NameCard0051 = "フルサイズ表示";
			/// <summary>
			/// Five leading ASCII spaces come before the tag, and a \n inside the tag splits the
			/// word サイズ across lines. NameCard0163 and NameCard0164 use the same indent.
			/// </summary>
			public const string NameCard0052 = "     [FF7A7A]SR以上のアイドルをフル\nサイズで表示できます[-]";
			public const string NameCard0053 = "サイン表示";
			public const string NameCard0054 = "     [FF7A7A]SSR以上のアイドルのサインを表示\nできます[-]";

			public const string NameCard0055 = "ゲームIDで名刺交換";
			public const string NameCard0056 = "名刺IDで名刺交換";
			public const string NameCard0057 = "ゲームID入力";
			public const string NameCard0058 = "交換相手のゲームIDを入力すると\n名刺の交換依頼をすることができます";
			public const string NameCard0059 = "相手のゲームIDを入力してください";
			public const string NameCard0060 = "[FF7A7A]名刺は、相手のプロデューサーが\n承認した場合のみ交換されます[-]";
			public const string NameCard0061 = "名刺ID入力";
			public const string NameCard0062 = "交換相手の名刺IDを入力すると\n名刺の交換依頼をすることができます";
			public const string NameCard0063 = "相手の名刺IDを入力してください";

			public const string NameCard0064 = "{0}さんに名刺の\n交換依頼をしました";

			public const string NameCard0065 = "名刺確認";
			public const string NameCard0066 = "交換した名刺が確認できます";

			public const string NameCard0067 = "お気に入り";
			public const string NameCard0068 = "降順";
			public const string NameCard0069 = "昇順";
			/// <summary>
			/// NameCard0070–NameCard0074 are fixed range labels in steps of one hundred, written
			/// with the full-width tilde U+FF5E and zero-padded three-digit starts. They are plain
			/// text, not templates.
			/// </summary>
			public const string NameCard0070 = "001～100";
			public const string NameCard0071 = "101～200";
			public const string NameCard0072 = "201～300";
			public const string NameCard0073 = "301～400";
			public const string NameCard0074 = "401～500";
			public const string NameCard0075 = "登録日時";
			public const string NameCard0076 = "名刺削除";

			public const string NameCard0077 = "お気に入り\n解除";
			public const string NameCard0078 = "お気に入り\n登録";
			public const string NameCard0079 = "一度に選択できるのは最大20件までです。";

			public const string NameCard0080 = "お気に入り登録確認";
			/// <summary>
			/// One tagged count: 5 gives "選択した[D33D98]5[-]件の名刺を", a newline, then the rest.
			/// NameCard0084 and NameCard0087 follow the same shape.
			/// </summary>
			public const string NameCard0081 = "選択した[D33D98]{0}[-]件の名刺を\nお気に入りに登録します";
			public const string NameCard0082 = "選択した名刺をお気に入りに設定しました";

			public const string NameCard0083 ="お気に入り解除確認";
			public const string NameCard0084 = "選択した[D33D98]{0}[-]件の名刺の\nお気に入りを解除します";
			public const string NameCard0085 = "選択した名刺のお気に入りを解除しました";

			public const string NameCard0086 = "名刺削除";
			public const string NameCard0087 = "選択した[D33D98]{0}[-]件の名刺を削除します\nよろしいですか？";
			public const string NameCard0088 = "選択した名刺を削除しました";

			public const string NameCard0089 = "並べ替え";
			public const string NameCard0090 = "お気に入り優先";
			public const string NameCard0091 = "登録日時";

			public const string NameCard0092 = "交換依頼一覧";
			public const string NameCard0093 = "名刺の交換依頼を確認することができます";

			public const string NameCard0094 = "名刺所持数";
			public const string NameCard0095 = "断る";
			public const string NameCard0096 = "交換";
			public const string NameCard0097 = "交換依頼日時";
			public const string NameCard0098 = "まとめて\n断る";
			public const string NameCard0099 = "まとめて\n交換";
			/// <summary>
			/// The seven-day expiry, the hundred-item display and the twenty-item batch limit
			/// appear only in prose. Nothing here carries them as values, so changing a real limit
			/// needs a text edit too.
			/// </summary>
			public const string NameCard0100 = "依頼から7日間経過した場合は自動で削除されます。\n依頼は新しい順に100件表示されます。\nまとめて交換・断ることができるのは最大20件です。";

			public const string NameCard0101 = "まとめて交換";
			/// <summary>
			/// The 20 here is a literal inside the tag, not a slot, so the count shown stays 20
			/// whatever the batch size; NameCard0107 is the same.
			/// </summary>
			public const string NameCard0102 = "名刺をまとめて[D33D98]20[-]件交換します\nよろしいですか？";
			public const string NameCard0103 = "[FF7A7A]交換依頼日時が古い順から行います[-]";

			/// <summary>
			/// One tagged count: 4 gives "[D33D98]4[-]枚の名刺を受け取りました".
			/// </summary>
			public const string NameCard0104 = "[D33D98]{0}[-]枚の名刺を受け取りました";
			public const string NameCard0105 = "名刺の所持枚数が上限に達しているため、\n交換できません。";

			public const string NameCard0106 = "まとめて断る";
			public const string NameCard0107 = "名刺をまとめて[D33D98]20[-]件断ります\nよろしいですか？";
			public const string NameCard0108 = "[D33D98]{0}[-]件の名刺交換を断りました";

			public const string NameCard0109 = "名刺を交換しますか？";
			public const string NameCard0110 = "[D33D98]{0}[-]さんの名刺を受け取りました";

			public const string NameCard0111 = "名刺交換依頼を断りますか？";
			public const string NameCard0112 = "名刺交換依頼を断りました";

			public const string NameCard0113 = "名刺交換依頼";
			public const string NameCard0114 = "名刺を貰う";
			public const string NameCard0115 = "[D33D98]名刺交換済み[-]";
			public const string NameCard0116 = "[D33D98]名刺取得済み[-]";
			public const string NameCard0117 = "[D33D98]交換依頼中[-]";

			public const string NameCard0118 = "名刺の交換依頼を出します\nよろしいですか？";
			public const string NameCard0119 = "[D33D98]{0}[-]さんに名刺の\n交換依頼を出しました";

			public const string NameCard0120 = "名刺受け取り確認";
			public const string NameCard0121 = "[D33D98]{0}[-]さんの名刺を貰います\nよろしいですか？";
			public const string NameCard0122 = "[D33D98]{0}[-]さんの名刺を受け取りました";

			public const string NameCard0123 = "名刺確認";
			public const string NameCard0124 = "交換依頼はありません";

			public const string NameCard0125 = "選択";

			public const string NameCard0126 = "名刺IDをコピーしました";

			public const string NameCard0127 = "名刺のデザインを変更できます";
			public const string NameCard0128 = "表示アイドル設定";
			public const string NameCard0129 = "名刺に表示するアイドルの設定ができます";
			public const string NameCard0130 = "名刺の交換依頼を送ります";
			public const string NameCard0131 = "よろしくお願いします";
			public const string NameCard0132 = "名刺の編集内容を保存しました";
			public const string NameCard0133 = "名刺の編集や交換ができます";
			public const string NameCard0134 = "名刺のやり取りができます";

			public const string NameCard0135 = "既に名刺を交換しています";
			/// <summary>
			/// NameCard0157 states nearly the same message with a tagged count; this one uses an
			/// untagged count: 3 gives "…ため", a newline, then "3件の名刺を受け取れませんでした".
			/// </summary>
			public const string NameCard0136 = "名刺所持枚数上限に達しているため\n{0}件の名刺を受け取れませんでした";

			public const string NameCard0137 = "画像保存";
			public const string NameCard0138 = "アイドル一覧";
			public const string NameCard0139 = "称号一覧";
			public const string NameCard0140 = "[D33D98]{0}[-]さんは、名刺の交換依頼を\n自動で拒否しています";
			public const string NameCard0141 = "[D33D98]{0}[-]さんと名刺を自動で交換しました";

			public const string NameCard0142 = "アルバムに登録済のアイドルの中から、名刺に設定するアイドルを選択できます";
			public const string NameCard0143 = "獲得済の称号の中から、名刺に設定する称号を最大2つまで選択できます";
			public const string NameCard0144 = "ⓒ2015 Example Studio";

			public const string NameCard0145 = "お気に入りの名刺が含まれています";
			public const string NameCard0146 = "名刺を受け取れませんでした";
			public const string NameCard0147 = "相手が未許可";
			public const string NameCard0148 = "所持枚数上限";
			public const string NameCard0149 = "名刺未作成";
			public const string NameCard0150 = "自分自身のIDです";
			public const string NameCard0151 = "選択した名刺にはお気に入りがありませんでした";
			public const string NameCard0152 = "検索したIDが見つかりませんでした。";
			public const string NameCard0153 = "名刺を所持していません。";
			public const string NameCard0154 = "一括切り替え";
			public const string NameCard0155 = "同じプロデューサーに\n交換依頼を申請中です";
			public const string NameCard0156 = "32文字以内で入力してください";
			public const string NameCard0157 = "名刺所持数上限に達したため\n[D33D98]{0}[-]枚の名刺を受け取れませんでした";
			public const string NameCard0158 = "既に名刺を所持していたため\n名刺の交換依頼を削除しました。";

			public const string NameCard0159 = "自動交換依頼設定";
			public const string NameCard0160 = "ゲストとして参加";
			/// <summary>
			/// The corner brackets 「」 and the double ASCII exclamation marks inside them are
			/// literal text.
			/// </summary>
			public const string NameCard0161 = "「LIVE PARTY!!」で参加";
			public const string NameCard0162 = "同じLIVEに参加したプロデューサーに対して、自動で名刺交換依頼を送ることができます。";

			public const string NameCard0163 = "     [FF7A7A]アイドルをフルサイズで表示する事\nができます。[-]";
			public const string NameCard0164 = "     [FF7A7A]SSR以上のアイドルがアルバムに登\n録されている場合、サインが表示できま\nす。[-]";
			public const string NameCard0165 = "[FF7A7A]名刺に表示するアイドルの設定や\nフルサイズ表示での位置調整が行えます[-]";
			//----------------
			// オプション
			//----------------
			public const string Option0001 = "設定";
			public const string Option0002 = "音量";
			public const string Option0003 = "効果音";
			public const string Option0004 = "ボイス";
			public const string Option0005 = "BGM";
			public const string Option0006 = "楽曲";
			public const string Option0007 = "LIVE設定";
			public const string Option0008 = "スピード";
			public const string Option0009 = "表示";
			public const string Option0010 = "LIVE音量";
			public const string Option0011 = "デフォルトに戻す";
			public const string Option0012 = "譜面の速度を設定します";
			public const string Option0013 = "全ての楽曲に反映する";
			public const string Option0014 = "演出";
			public const string Option0015 = "カットイン";
			public const string Option0016 = "特技発動時のカットインの表示設定";
			public const string Option0017 = "エフェクト";
			public const string Option0018 = "LIVE中のエフェクトの表示設定";
			public const string Option0019 = "タイミング調整";
			public const string Option0020 = "アイコンのタイミングを調整";
			public const string Option0021 = "変更";
			public const string Option0022 = "設定をデフォルトに戻します\nよろしいですか？";
			public const string Option0023 = "ON";
			public const string Option0024 = "OFF";
			//----------------
			// パネルミッション
			//----------------
			public const string PanelMission00001 = "パネルミッション";
			public const string PanelMission00002 = "ミッションの報酬はプレゼントに送られます";	//ミッション全て
			/// <summary>
			/// Ends with a full-width "！" and no space, unlike the spaced " ! " in the other
			/// entries of this section: "X" gives "全てのミッションをクリアするとXがもらえますよ！".
			/// </summary>
			public const string PanelMission00003 = "全てのミッションをクリアすると{0}がもらえますよ！";	//ミッション
			public const string PanelMission00004 = "ミッションクリア報酬獲得";	//モーダル
			public const string PanelMission00005 = "パネルコンプリート報酬獲得";
			public const string PanelMission00006 = "ミッションコンプリートです ! \nこれからもプロデュース\nがんばってくださいね ! ";	//ミッション達成
			/// <summary>
			/// PanelMission00007–PanelMission00009 differ only in the ordinal prefix and the quoted
			/// title; each places the title on its own line between two \n breaks.
			/// </summary>
			public const string PanelMission00007 = "1stパネルクリアで\n「We're the friends ! 」\nが解放できますよ ! ";
			public const string PanelMission00008 = "2ndパネルクリアで\n「夕映えプレゼント」\nが解放できますよ ! ";
			public const string PanelMission00009 = "3rdパネルクリアで\n「GOIN' ! ! ! 」\nが解放できますよ ! ";
			//----------------
			// プレゼントボックス
			//----------------
			public const string Present0001 = "プレゼント一覧";
			public const string Present0002 = "プレゼントの受け取り履歴はボタンで切り替えられます";
			/// <summary>
			/// One slot for the per-receipt limit: 100 gives "…一度に受け取れるプレゼントは100件までです。" on the
			/// second line.
			/// </summary>
			public const string Present0003 = "期限が切れたプレゼントは自動的に削除されます。\n一度に受け取れるプレゼントは{0}件までです。";
			public const string Present0004 = "全てチェック";
			public const string Present0005 = "チェックを外す";
			public const string Present0006 = "受け取る";
			public const string Present0007 = "プレゼント受け取り履歴";
			public const string Present0008 = "プレゼント受け取り";
			public const string Present0009 = "以下のプレゼントを受け取りました";
			public const string Present0010 = "獲得日時";
			/// <summary>
			/// Wraps the slot in [c]…[/c] and switches tags without [-] before [/c]: 3 gives "期限
			/// あと[c][d33d98]3[2d2d2d][/c]日".
			/// </summary>
			public const string Present0011 = "期限 あと[c][d33d98]{0}[2d2d2d][/c]日";
			public const string Present0012 = "全て";
			public const string Present0013 = "期限なし";
			public const string Present0014 = "期限あり";
			public const string Present0015 = "運営からのプレゼントです";
			public const string Present0016 = "アイドル所属人数が上限に達しています";
			public const string Present0017 = "プレゼントは届いていません";
			public const string Present0018 = "受け取り履歴";
			public const string Present0019 = "全て受け取る";
			public const string Present0020 = "フィルタ";
			public const string Present0021 = "受け取り期限";
			public const string Present0022 = "プレゼントの種類";
			public const string Present0023 = "アイドル所属人数が上限に達しています";
			public const string Present0024 = "アイテム";
			public const string Present0025 = "マニー";
			public const string Present0026 = "その他";
			public const string Present0027 = "プレゼントを古いものから\n{0}件まで受け取ります\n\nよろしいですか？";
			public const string Present0028 = "プレゼントを新しいものから\n{0}件まで受け取ります\n\nよろしいですか？";
			public const string Present0029 = "未受け取り\n一覧";
			public const string Present0030 = "受け取り済";
			public const string Present0031 = "所持上限に達しているため、\n一部のプレゼントは受け取れませんでした";
			public const string Present0032 = "友情pt";
			public const string Present0033 = "無料スタージュエル";
			public const string Present0034 = "アイドル";
			public const string Present0035 = "ルームアイテム";
			/// <summary>
			/// Present0036–Present0042 wrap the tagged value in [c]…[/c] and close the color with
			/// [-] inside it: 500 gives "[c][d33d98]500[-][/c]マニー".
			/// </summary>
			public const string Present0036 = "[c][d33d98]{0}[-][/c]マニー";
			public const string Present0037 = "[c][d33d98]{0}[-][/c]友情pt";
			public const string Present0038 = "スタージュエル [c][d33d98]{0}[-][/c]個";
			/// <summary>
			/// Only the second slot is grouped: ("A", 1500) gives "A [c][d33d98]1,500[-][/c]". The
			/// first slot prints its argument unchanged.
			/// </summary>
			public const string Present0039 = "{0} [c][d33d98]{1:#,0}[-][/c]"; //相手に贈られたガシャ券など
			/// <summary>
			/// {0:#,0} groups thousands and rounds away decimals: 1234 gives "アイテム
			/// [c][d33d98]1,234[-][/c]個". Present0041, Present0042 and Present0053 use the same
			/// specifier.
			/// </summary>
			public const string Present0040 = "アイテム [c][d33d98]{0:#,0}[-][/c]個";
			public const string Present0041 = "アイドル [c][d33d98]{0:#,0}[-][/c]人";
			public const string Present0042 = "ルームアイテム [c][d33d98]{0:#,0}[-][/c]個";
			/// <summary>
			/// Ends with a bullet ・ after a blank line and no item, so the text is incomplete
			/// unless something is appended after it.
			/// </summary>
			public const string Present0043 = "所持上限に達しているため、\n受け取れませんでした\n\n・";
			public const string Present0044 = "エラー";
			public const string Present0045 = "プレゼントの受け取り履歴はありません";
			public const string Present0046 = "スコア";
			public const string Present0047 = "コンボ";
			public const string Present0048 = "クリア回数";

			public const string Present0049 = "所持上限";

			public const string Present0050 = "所属上限";
			public const string Present0051 = "所属上限に達しているため、\n受け取れませんでした";

			/// <summary>
			/// One slot for the maximum count: 50 gives "…最大で50件まで確認できます。" on the second line; the
			/// one-week window is fixed wording.
			/// </summary>
			public const string Present0052 = "プレゼント受け取り履歴は、受け取ってから1週間以内の\nプレゼントを最大で{0}件まで確認できます。";

			public const string Present0053 = "称号 [c][d33d98]{0:#,0}[-][/c]個"; //相手に贈られた称号など
			public const string Present0054 = "{0} 称号"; //相手に贈られた称号など

			public const string Present0055 = "所持上限に達しているため、\n受け取れませんでした";
			//----------------
			// プロデューサーランク
			//----------------
			public const string ProducerRank0001 = "プロデューサーランク";
			public const string ProducerRank0002 = "各ランクの達成条件と報酬が確認できます";
			public const string ProducerRank0003 = "配布済み";	//受取済アイコン
			public const string ProducerRank0004 = "Pランク\nページへ";	//ランク達成ダイアログ
			//----------------
			// プロフィール
			//----------------
			public const string Profile0001 = "プロフィール";
			public const string Profile0002 = "自己紹介の変更やLIVEのクリア情報を確認できます";
			public const string Profile0003 = "最大化";
			public const string Profile0004 = "名刺";
			public const string Profile0005 = "名前変更";
			public const string Profile0006 = "編集";
			public const string Profile0007 = "シェア";
			public const string Profile0008 = "名刺はシェアボタンで他人に共有することができます";

			public const string Profile0009 = "編集";
			public const string Profile0010 = "同僚申請やルームへの移動ができます";
			public const string Profile0011 = "ルーム訪問";
			public const string Profile0012 = "コメント\n送信";
			public const string Profile0013 = "同僚申請";
			public const string Profile0014 = "同僚解除";
			public const string Profile0015 = "同僚申請中";
			public const string Profile0016 = "同僚\n承認待ち";

			public const string Profile0017 = "名前変更";
			public const string Profile0018 = "自己紹介を入力してください";
			public const string Profile0019 = "プロデューサー名を入力してください";
			public const string Profile0020 = "プロデューサー名を変更しました";
			public const string Profile0021 = "自己紹介を編集しました";

			public const string Profile0022 = "同僚申請がきています";
			public const string Profile0023 = "同僚承認待ち";

			public const string Profile0024 = "通信エラー";
			public const string Profile0025 = "通信エラーが発生しました";

			public const string Profile0026 = "あと{0}";
			public const string Profile0027 = "コピー";
			public const string Profile0028 = "10文字以内で入力してください";
			public const string Profile0029 = "プロデューサー名を入力してください";
			public const string Profile0030 = "60文字以内で入力してください";
			public const string Profile0031 = "ゲームIDをコピーしました";
			public const string Profile0032 = "タイプ別ファン数";
			public const string Profile0033 = "ゲスト参戦アイドル";
			public const string Profile0034 = "リーダーアイドル設定";
			public const string Profile0035 = "アイドル変更";
			public const string Profile0036 = "ゲスト参戦アイドル選択";
			public const string Profile0037 = "リーダーアイドル選択";
			public const string Profile0038 = "ゲスト参戦アイドルを選択してください";
			public const string Profile0039 = "リーダーアイドルを選択してください";
			public const string Profile0040 = "ゲスト参戦アイドル変更確認";


			//----------------
			// Room
			//----------------
			public const string Room0001 = "Like情報";
			public const string Room0002 = "/日";
			public const string Room0003 = "{0}人にLikeされ、友情ptを獲得しました";
			public const string Room0004 = "[FF7A7A]友情ptが得られるのは1日10件までです\n10件以上は報酬が付与されません[-]";
			public const string Room0005 = "{0}([3DA1FE]+{1}[-])";
			public const string Room0006 = "ルーム訪問";
			/// <summary>
			/// Four slots with no padding: (3, 5, 9, 7) gives "3/5 9:7". A minute value below ten
			/// loses its leading zero unless the argument is preformatted, for example as "07".
			/// </summary>
			public const string Room0007 = "{0}/{1} {2}:{3}";
			public const string Room0008 = "10pt獲得";
			public const string Room0009 = "ルーム効果";
			public const string Room0010 = "LIVEでの効果";
			/// <summary>
			/// A katakana middle dot before the slot: "A" gives "・A".
			/// </summary>
			public const string Room0011 = "・{0}";
			public const string Room0012 = "一覧";
			public const string Room0013 = "詳細";
			/// <summary>
			/// Room0014 and Room0052 both put "Lv." before a number with no space: Room0052 with
			/// ("A", 3) gives "A(Lv.3)".
			/// </summary>
			public const string Room0014 = "Lv.{0}";
			public const string Room0015 = "ルームアイテム";
			public const string Room0016 = "ALL";
			public const string Room0017 = "家具";
			public const string Room0018 = "家電・雑貨";

			public const string Room0019 = "効果付";
			public const string Room0020 = "テーマ";
			public const string Room0021 = "机";
			public const string Room0022 = "椅子";
			public const string Room0023 = "収納";
			public const string Room0024 = "スペース";
			public const string Room0025 = "その他";
			public const string Room0026 = "家電";
			public const string Room0027 = "雑貨";
			public const string Room0028 = "ホビー";
			public const string Room0029 = "壁";
			public const string Room0030 = "床";
			public const string Room0031 = "背景";
			public const string Room0032 = "設置";
			public const string Room0033 = "売却";
			/// <summary>
			/// The multiplication sign U+00D7 precedes the count: 2 gives "×2".
			/// </summary>
			public const string Room0034 = "×{0}";
			public const string Room0035 = "売却確認";
			public const string Room0036 = "選択したルームアイテムを売却します\nよろしいですか？";
			public const string Room0037 = "売却結果";
			/// <summary>
			/// The name, × sign and count share one tag: ("A", 2) gives "[D33D98]A×2[-]を", a
			/// newline, then "売却しました".
			/// </summary>
			public const string Room0038 = "[D33D98]{0}×{1}[-]を\n売却しました";
			public const string Room0039 = "ルームショップ";
			public const string Room0040 = "NEW";
			public const string Room0041 = "限定";
			public const string Room0042 = "購入確認";
			public const string Room0043 = "[D33D98]{0}[-]を購入して\n倉庫に収納します。よろしいですか？";
			public const string Room0044 = "購入結果";
			public const string Room0045 = "[D33D98]{0}[-]を\n購入して倉庫に収納しました\n購入したルームアイテムは倉庫で確認できます";

			public const string Room0046 = "[D33D98]{0}[-]を\n購入します。よろしいですか？";
			public const string Room0047 = "[D33D98]{0}[-]を\n購入して配置しました";

			public const string Room0048 = "収納確認";
			public const string Room0049 = "[D33D98]{0}[-]を\n収納します。よろしいですか？";
			public const string Room0050 = "収納結果";
			public const string Room0051 = "[D33D98]{0}[-]を\n倉庫に収納しました";
			public const string Room0052 = "{0}(Lv.{1})";
			/// <summary>
			/// Three slots: ("A", "B", 2) gives "A B×2".
			/// </summary>
			public const string Room0053 = "{0} {1}×{2}";
			public const string Room0054 = "[E13939]売却不可[-]";
			public const string Room0055 = "[E13939]売却・収納不可[-]";
			public const string Room0056 = "Lvアップ確認";
			public const string Room0057 = "[D33D98]{0}[-]をLvアップさせますか？";
			public const string Room0058 = "Lvアップ中止確認";
			/// <summary>
			/// The half refund is stated in prose only; no constant holds the ratio.
			/// </summary>
			public const string Room0059 = "[D33D98]{0}[-]の\nLvアップを中止してもよろしいですか？\nLvアップに消費したマニーは半額戻ります";
			public const string Room0060 = "Lvアップ中止結果";
			public const string Room0061 = "[D33D98]{0}[-]の\nLvアップを中止しました";
			public const string Room0062 = "Lvアップ時間短縮";
			public const string Room0063 = "スタージュエルを[D33D98]{0}[-]個使用して";
			public const string Room0064 = "サウンドブース";
			public const string Room0065 = "敷き物";
			public const string Room0066 = "衝立";
			public const string Room0067 = "楽曲の購入";
			public const string Room0068 = "購入";
			public const string Room0069 = "Like報酬獲得";
			public const string Room0070 = "[D33D98]{0}[-]友情pt";
			public const string Room0071 = "ルームでの効果";
			public const string Room0072 = "これ以上購入できません";
			public const string Room0073 = "購入条件が未達です";
			public const string Room0074 = "[FF7A7A]倉庫がいっぱいで収納することができません[-]";
			public const string Room0075 = "[FF7A7A]ルーム効果がリセットされます[-]";
			public const string Room0076 = "[D33D98]プロデューサーLv.{0}以上[-]";
			public const string Room0077 = "[D33D98]{0}の\n{1}以上クリア[-]";
			/// <summary>
			/// Two independently tagged values separated by an untagged " / ": (20, 500) gives
			/// "[D33D98]プロデューサーLv.20以上[-] / [D33D98]500マニー[-]".
			/// </summary>
			public const string Room0078 = "[D33D98]プロデューサーLv.{0}以上[-] / [D33D98]{1}マニー[-]";
			public const string Room0079 = "プロデューサーLvが足りません\n[D33D98]LIVE[-]をしてプロデューサーLvを上げましょう";
			public const string Room0080 = "ルームでは、ルームアイテムを設置することができます。\nそれでは、先ほど獲得したルームアイテム「サウンドブース」を設置してみましょう。";
			public const string Room0081 = "「サウンドブース」はLIVEでプレイした楽曲を聴くことができる他、マニーを使って新たな楽曲を購入できます。\nサウンドブースで楽曲を購入すると、LIVEでその楽曲をプレイできるようになります。";
			public const string Room0082 = "サウンドブースの他にも、LIVEを有利に進めたり特訓に必要な\nアイテムを生み出すなど様々なルームアイテムがあります。";
			public const string Room0083 = "[D33D98]{0}[-]を購入しました。\n楽曲がLIVEでプレイできるようになりました。";
			public const string Room0084 = "[D33D98]{0}[-]を購入しました。";
			public const string Room0085 = "壁飾り";
			public const string Room0086 = "[FF7A7A]現在、販売されていないルームアイテムです。[-]\n";
			public const string Room0087 = "プロデューサー\nLv.{0}以上";
			public const string Room0088 = "Likeされた人";
			public const string Room0089 = "Likeした人";
			public const string Room0090 = "エラーが発生しました。\nルームに入りなおします";
			/// <summary>
			/// The limit value is followed by a line break: "A" gives "Aまで", a newline, then
			/// "購入可能".
			/// </summary>
			public const string Room0091 = "{0}まで\n購入可能";
			public const string Room0092 = "[D33D98]{0}[-]を\nLvアップ中のため、Lvアップできません。";
			public const string Room0093 = "Lvアップを完了できるルームアイテムがあります。\n先にLvアップを完了させてください。";
			public const string Room0094 = "出現Lv.{0}";
			public const string Room0095 = "{0}枚";
			public const string Room0096 = "{0}個";
			public const string Room0097 = "{0}%";
			public const string Room0098 = "[D33D98]{0}[-]";

			public const string Room0099 = "ルームアイテムは、ルームショップからマニーで購入したり、\nイベントの報酬として獲得できます。\nルームアイテムを集めて、あなただけのルームを\n作っていきましょう。";	//全タブ
			public const string Room0100 = "最近のLike情報はありません";
			public const string Room0101 = "同僚はいません";
			public const string Room0102 = "該当するルームアイテムはありません";
			public const string Room0103 = "[FF7A7A]所持マニーが不足しています[-]";
			public const string Room0104 = "[FF7A7A]友情ptが得られるのは1日あたり10件までです[-]";
			public const string Room0105 = "[FF7A7A]友情ptが上限に達している場合、報酬は受け取れません[-]";
			public const string Room0106 = "{0}人にLikeされました";
			public const string Room0107 = "[FF7A7A]友情ptが上限に達しているため受け取れませんでした[-]";
			public const string Room0108 = "[FF7A7A]Likeして友情ptを得られるのは1日10回までです[-]";
			public const string Room0109 = "Likeしました";
			public const string Room0110 = "[FF7A7A]プロデューサーLvが不足しています[-]";
			public const string Room0111 = "[FF7A7A]プロデューサーLvと所持マニーが不足しています[-]";
			public const string Room0112 = "プロデューサーLv.{0}以上 / {1}マニー";
			public const string Room0113 = "設置数、収納数が上限に達しています";
			public const string Room0114 = "[E13939]{0}[-]";
			public const string Room0115 = "同僚訪問";
			public const string Room0116 = "ランダム訪問確認";
			public const string Room0117 = "他のプロデューサーのルームに\nランダムで訪問します。\nよろしいですか？";
			public const string Room0118 = "ギフト保管庫";
			public const string Room0119 = "渡す";
			public const string Room0120 = "ギフトアイテムを渡すアイドルをタップしてください";
			public const string Room0121 = "内容確認";
			public const string Room0122 = "親愛度";
			public const string Room0123 = "ギフト数";
			public const string Room0124 = "MAX";
			/// <summary>
			/// Three slots, with tags switched rather than closed: ("A", 2, "B") gives
			/// "[D33D98]A[FFFFFF]2個をBに渡します。", a newline, then the question.
			/// </summary>
			public const string Room0125 = "[D33D98]{0}[FFFFFF]{1}個を{2}に渡します。\nよろしいですか？";
			public const string Room0126 = "親愛度演出を\nスキップする";
			public const string Room0127 = "該当するギフトアイテムはありません";
			public const string Room0128 = "[FF7A7A]すでに親愛度が上限に達しています。このままギフトアイテムを渡してもよろしいですか？[-]";
			public const string Room0129 = "ルーム名変更";
			public const string Room0130 = "ルーム名を入力してください";
			public const string Room0131 = "10文字以内で入力してください";
			public const string Room0132 = "ルーム名を変更しました";
			public const string Room0133 = "ルーム移動確認";
			public const string Room0134 = "[D33D98]{0}[FFFFFF]に移動します。\nよろしいですか？";
			public const string Room0135 = "アイテム一括受け取り";
			public const string Room0136 = "以下のアイテムを受け取りました。";
			public const string Room0137 = "受け取っていないアイテムはありません。";
			public const string Room0138 = "解放条件";
			public const string Room0139 = "以下の条件をクリアするとルームが解放されます。";
			public const string Room0140 = "[D33D98]PLv50[FFFFFF]達成";
			public const string Room0141 = "メインに設定";
			public const string Room0142 = "別の部屋に設置中のアイテムも表示";
			public const string Room0143 = "倉庫";
			public const string Room0144 = "別ルーム";
			public const string Room0145 = "ルーム別Like数";
			/// <summary>
			/// A single tag that is never closed, around an untagged ratio: (2, 3) gives
			/// "[F49207]Like済み(2/3)".
			/// </summary>
			public const string Room0146 = "[F49207]Like済み({0}/{1})";
			public const string Room0147 = "ルーム名を変更しました";
			public const string Room0148 = "メイン設定を変更しました";
			public const string Room0149 = "ルーム名、メイン設定を変更しました";
			public const string Room0150 = "設置確認";
			/// <summary>
			/// The tag switch after the slot lasts to the end of the string, so every following
			/// line is in the second tag. Three \n breaks isolate the warning.
			/// </summary>
			public const string Room0151 = "[D33D98]{0}[FFFFFF]に設置中の\nルームアイテムです。\n\n元のルームでの設置は解除されますが\n本当によろしいですか？";
			public const string Room0152 = "事務所";
			public const string Room0153 = "メイン設定中";
			public const string Room0154 = "メイン";
			public const string Room0155 = "フリールーム";
			public const string Room0156 = "Lvアップ完了";
			public const string Room0157 = "[D33D98]{0}[FFFFFF]の\nLvアップが完了しました。";
			public const string Room0158 = "倉庫収納数不足";
			public const string Room0159 = "現在設置中のルームアイテムを\n倉庫に収納するための空きがありません。";
			public const string Room0160 = "所持上限";
			public const string Room0161 = "所持上限に達しているため、\n一部のアイテムは受け取れませんでした";
			public const string Room0162 = "受け取り確認";
			public const string Room0163 = "受け取ったアイテムはプレゼントに送られます";
			public const string Room0164 = "ルームアイテム一括収納";
			public const string Room0165 = "現在のルームに設置中の収納可能なルームアイテムを全て倉庫に収納します。\nよろしいですか？";
			public const string Room0166 = "床設置ルームアイテム";
			public const string Room0167 = "壁設置ルームアイテム";
			public const string Room0168 = "効果つきルームアイテムを含める";
			public const string Room0169 = "[FF7A7A]ルーム倉庫の空きが不足している場合、設置が新しい順から収納可能な分のみ収納されます[-]";
			public const string Room0170 = "[FF7A7A]収納すると効果つきルームアイテムの効果はリセットされます[-]";
			public const string Room0171 = "[FF7A7A]アイテムが届いていたり、Lvアップ中のルームアイテムは一括収納することができません[-]";
			public const string Room0172 = "{0}個のルームアイテムを一括収納しました";
			public const string Room0173 = "[FF7A7A]一部ルームアイテムは倉庫の空きが\n不足しているため、収納できませんでした[-]";
			public const string Room0174 = "倉庫の空きが不足していたため\n収納できませんでした";
			public const string Room0175 = "一括収納可能なルームアイテムが\nなかったため、収納できませんでした";
			public const string Room0176 = "指定された条件で収納可能なルームアイテムが\nなかったため、収納できませんでした";
			public const string Room0177 = "続けて購入";
			public const string Room0178 = "マイセット";
			public const string Room0179 = "名前変更";
			public const string Room0180 = "クリア";
			public const string Room0181 = "上書き保存";
			public const string Room0182 = "配置";

			public const string Room0183 = "倉庫収納数";
			/// <summary>
			/// The first sentence is tagged and closed; the rest after the \n is plain. Room0211 is
			/// the same text without the expansion clause.
			/// </summary>
			public const string Room0184 = "[FF7A7A]現在のルームのルームアイテムを\n収納するために必要な倉庫の空きがありません。[-]\n倉庫を拡張するか、倉庫内のルームアイテムを\n設置、または売却してください。";
			public const string Room0185 = "ルーム\nアイテム";
			public const string Room0186 = "マイセット配置確認";
			/// <summary>
			/// One tagged name inside a four-line confirmation: "A" gives
			/// "…全て倉庫に収納し、[D33D98]A[-]の", a newline, then the remaining lines.
			/// </summary>
			public const string Room0187 = "現在のルームの収納可能なルームアイテムを\n全て倉庫に収納し、[D33D98]{0}[-]の\nルームアイテムを配置します。\nよろしいですか？";
			public const string Room0188 = "[FF7A7A]収納不可アイテムは収納されません[-]";
			public const string Room0189 = "マイセット配置結果";
			public const string Room0190 = "[D33D98]{0}[-]のルームアイテムを\n配置しました。";
			public const string Room0191 = "[FF7A7A]一部のアイテムが別のルームに設置されているか\n既に所持していないため、配置できませんでした。[-]";
			public const string Room0192 = "マイセット保存確認";
			public const string Room0193 = "[D33D98]{0}[-]に現在のルームアイテムの\n配置情報を保存します。\nよろしいですか？";
			public const string Room0194 = "マイセット保存結果";
			public const string Room0195 = "[D33D98]{0}[-]に現在のルームアイテムの\n配置情報を保存しました。";
			public const string Room0196 = "マイセットクリア確認";
			public const string Room0197 = "[D33D98]{0}[-]の配置情報をクリアします。\nよろしいですか？";
			public const string Room0198 = "マイセットクリア結果";
			public const string Room0199 = "[D33D98]{0}[-]の配置情報をクリアしました。";
			public const string Room0200 = "保存";
			public const string Room0201 = "{0}/{1}";

			public const string Room0202 = "マイセット上書き確認";
			public const string Room0203 = "[D33D98]{0}[-]に現在のルームアイテムの\n配置情報を上書きします。\nよろしいですか？";

			public const string Room0204 = "マイセット名変更";
			public const string Room0205 = "マイセット名を入力してください";

			public const string Room0206 = "[FF7A7A]倉庫に収納されていないルームアイテムは設置することができません[-]";
			public const string Room0207 = "マイセット名を変更しました";
			public const string Room0208 = "配置エラー";
			public const string Room0209 = "収納不可アイテムの位置が重なるため\nマイセットを配置することができません";
			/// <summary>
			/// The ※ note and its preceding \n sit inside the same tag, so the whole two-line
			/// warning takes one tag.
			/// </summary>
			public const string Room0210 = "[FF7A7A]収納不可のルームアイテムと重なる位置にルームアイテムを設置することはできません\n※アイテムが届いていたり、Lvアップ中のルームアイテムは収納することができません[-]";

			public const string Room0211 = "[FF7A7A]現在のルームのルームアイテムを\n収納するために必要な倉庫の空きがありません。[-]\n倉庫内のルームアイテムを\n設置、または売却してください。";
			public const string Room0212 = "[FF7A7A]マイセットに登録されているルームアイテムです。[-]\n";
			public const string Room0213 = "本当に売却してもよろしいですか？";
			public const string Room0214 = "設置数が上限を超えるため\nマイセットを配置することができません";
			public const string Room0215 = "[FF7A7A]一部のアイテムが収納不可のアイテムと\n重なるため、配置できませんでした。[-]";

			//----------------
			// サーバーエラー
			//----------------
			public const string ServerError9999 = "エラーが発生しました。";	//こっちはプレイヤー向け
			public const string ServerError9998 = "エラーコード：{0}"; //システム向けプロダクトコードがある時はこっちを使ってください。
			public const string ServerError9997 = "通信エラー";
			public const string ServerError9996 = "アカウント制限";
			public const string ServerError9995 = "ガシャ開催期間外";

			public const string ServerError0100 = "通信に失敗しました\n通信状態の良いところで\n再度お試しください";
			public const string ServerError0200 = "通信中にエラーが発生しました";	// これがデフォルト
			public const string ServerError0203 = "このアカウントは制限されています";
			public const string ServerError0207 = "禁止ワードが含まれています";
			public const string ServerError0213 = "データの取得に失敗しました\n[E13939]処理は既に実行されています[-]";
			//-----------
			public const string ServerError0300 = "$none";	//なし

			/// <summary>
			/// Many ServerError keys here hold the same "$none" marker. Equal const strings compare
			/// equal with ==, so the value alone cannot tell which key produced it.
			/// </summary>
			public const string ServerError0500 = "$none";	//なし

			public const string ServerError1000 = "$none";	//なし
			//-----------
			public const string ServerError1100 = "$none";	//なし
			//-----------
			public const string ServerError1151 = "$none";	//なし
			//-----------
			public const string ServerError1201 = "$none";	//なし
			//-----------
			public const string ServerError1251 = "$none";	//なし
			//-----------
			public const string ServerError1301 = "$none";	//なし
			/// <summary>
			/// ServerError1351–ServerError1356 alternate between titles and two-line bodies that
			/// end by announcing a return to the title screen; they are plain text with no slots.
			/// </summary>
			public const string ServerError1351 = "ガシャの開催期限外です。\nタイトルへ戻ります。";
			public const string ServerError1352 = "無料ガシャが引ける状態なので引けませんでした。";	//無料ガシャの可能性
			public const string ServerError1353 = "キャンペーン開始";
			public const string ServerError1354 = "キャンペーンが開始されています。\nタイトルへ戻ります。";
			public const string ServerError1355 = "キャンペーン終了";
			public const string ServerError1356 = "キャンペーン期間は終了しました。\nタイトルへ戻ります。";
			//-----------
			public const string ServerError1401 = "$none";	//なし
			//-----------
			public const string ServerError1451 = "同僚数が上限に達しています";
			public const string ServerError1452 = "相手の同僚数が上限に達しています";
			public const string ServerError1453 = "既に同僚登録済みです";
			public const string ServerError1454 = "同僚申請数が上限に達しています";
			public const string ServerError1455 = "既に同僚申請済みです";
			public const string ServerError1456 = "同僚申請承認待ちです";
			public const string ServerError1457 = "存在しないIDです";
			public const string ServerError1458 = "相手の同僚承認待ち数が上限に達しています";
			public const string ServerError1459 = "申請データがありません";
			public const string ServerError1462 = "申請が取り下げられています";
			//-----------
			public const string ServerError1501 = "$none";	//なし
			//-----------
			public const string ServerError1551 = "コメントの文字数が多すぎます";

			//-----------
			public const string ServerError1601 = "$none";	//なし
			//-----------
			public const string ServerError1651 = "$none";	//なし
			//-----------
			public const string ServerError1701 = "$none";
			//-----------
			public const string ServerError1751 = "$none";
			//-----------
			public const string ServerError1801 = "$none";
			//-----------
			public const string ServerError1851 = "$none";
			//-----------
			public const string ServerError1901 = "$none";
			//-----------
			public const string ServerError1951 = "$none";
			//-----------
			public const string ServerError2001 = "プレゼントが見つかりませんでした。\n受取期限が過ぎているなどの原因が考えられます。";
			//-----------
			public const string ServerError2051 = "ネットワークエラーが発生しました";
			//-----------
			public const string ServerError2101 = "$none";
			/// <summary>
			/// Shop0024 holds identical text under its own key.
			/// </summary>
			public const string ServerError2102 = "スタミナがMAXのため回復できません";
			/// <summary>
			/// ServerError2051 holds identical text under its own key.
			/// </summary>
			public const string ServerError2103 = "ネットワークエラーが発生しました";
			//-----------
			public const string ServerError2151 = "$none";
			//-----------
			public const string ServerError2201 = "$none";	//なし
			//-----------
			public const string ServerError11004 = "イベント期間は終了しました\nタイトル画面に戻ります";

			public const string ServerError1203 = "プレイ可能期間外の楽曲です。";	//difficulty.lua内参照

			public const string ServerError12005 = "交換期間は終了しました\nタイトル画面に戻ります";

			/// <summary>
			/// Ends with a trailing \n, adding an empty line after the last sentence.
			/// </summary>
			public const string ServerError3204 = "通信エラーが発生しました\nタイムゾーンの設定が日本になっているか\nご確認ください\n";

			//----------------
			// システム設定
			//----------------
			public const string Setting0001 = "システム設定";
			public const string Setting0002 = "音量";
			public const string Setting0003 = "BGM";
			public const string Setting0004 = "効果音";
			public const string Setting0005 = "ボイス";
			public const string Setting0006 = "表示";
			public const string Setting0007 = "初期設定に戻す";
			public const string Setting0008 = "楽曲";
			public const string Setting0009 = "動作設定";
			public const string Setting0010 = "LIVE設定";
			public const string Setting0011 = "スピード";
			public const string Setting0012 = "流れてくるリズムアイコンの速度を設定します";
			public const string Setting0013 = "全ての楽曲に反映する";
			public const string Setting0014 = "演出";
			public const string Setting0015 = "カットイン";
			public const string Setting0016 = "特技発動時のカットイン表示設定です";
			public const string Setting0017 = "タイミング調整";
			public const string Setting0018 = "リズムアイコンの判定タイミングを調整できます";
			public const string Setting0019 = "調整画面へ";
			public const string Setting0020 = "0に戻す";

			public const string Setting0021 = "LIVE2D/3D切替設定";
			/// <summary>
			/// Setting0022–Setting0025 name four modes, and Setting0026–Setting0029 describe them
			/// in the same order. Reordering one run without the other would pair each mode with
			/// the wrong description.
			/// </summary>
			public const string Setting0022 = "3D標準";
			public const string Setting0023 = "3D軽量";
			public const string Setting0024 = "2D標準";
			public const string Setting0025 = "2D軽量";
			public const string Setting0026 = "3Dで表現されたアイドルがLIVEパフォーマンスを行います。\n全てのLIVE演出を表示します。";
			public const string Setting0027 = "3Dで表現されたアイドルがLIVEパフォーマンスを行います。\n動作の軽量化のため、一部のLIVE演出がカットされます。";
			public const string Setting0028 = "ぷちデレラがLIVEパフォーマンスを行います。\n全てのLIVE演出を表示します。";
			public const string Setting0029 = "ぷちデレラがLIVEパフォーマンスを行います。\n動作の軽量化のため、一部のLIVE演出がカットされます。";

			public const string Setting0030 = "タップ音再生設定";
			public const string Setting0031 = "LIVEプレイ中のタップやフリック時のSEの再生設定です。\nSEをオフにすることで、動作が軽くなる場合があります。";

			/// <summary>
			/// The slot is wrapped in corner brackets and a lowercase tag: "A" gives
			/// "…表示設定「[d33d98]A[-]」でLIVEを開始します".
			/// </summary>
			public const string Setting0032 = "お客様の端末に最適な表示設定「[d33d98]{0}[-]」でLIVEを開始します";
			/// <summary>
			/// Setting0033 and Setting0034 open a lowercase tag with no closing [-]; Setting0097
			/// and Setting0098 close theirs.
			/// </summary>
			public const string Setting0033 = "[ff7a7a]この設定は「動作設定」にて後から変更することができます";
			public const string Setting0034 = "[ff7a7a]この設定は動作設定が「2D標準」時に変更できます";
			public const string Setting0035 = "設定を元に戻しても\nよろしいですか？";

			public const string Setting0036 = "通知";

			public const string Setting0037 = "通知設定";
			public const string Setting0038 = "スタミナ通知";
			public const string Setting0039 = "ルーム関連";
			public const string Setting0040 = "各種告知";
			public const string Setting0041 = "スタミナが全回復した時にプッシュ通知をします";
			public const string Setting0042 = "ルームアイテムがLvアップ可能になった時や、\n受け取れるアイテムがいっぱいになった時に\nプッシュ通知をします";
			public const string Setting0043 = "イベント・ガシャ・キャンペーンなどの\n各種告知情報をプッシュ通知します";
			public const string Setting0044 = "[ff7a7a]ご利用の端末自体の通知設定をOFFにしている場合\n全ての通知は行われません[-]";

			public const string Setting0045 = "環境";
			public const string Setting0046 = "通常画質";
			public const string Setting0047 = "高画質";
			public const string Setting0048 = "通常音質";
			public const string Setting0049 = "高音質";
			public const string Setting0050 = "音質の設定を切り替えると、一度現在のデータを消去して設定切り替え後のデータを再度ダウンロードします。\n\n設定を切り替えてよろしいですか？\n\n[ff7a7a]端末の通信状況によっては時間がかかる可能性がございますのでご了承ください。[-]";
			public const string Setting0051 = "設定切り替え確認";

			public const string Setting0052= "練習LIVE";
			public const string Setting0053 = "チュートリアルの練習LIVEを再度プレイします";

			public const string Setting0054 = "ボイスダウンロード設定";
			public const string Setting0055 = "ボイスデータのダウンロード設定です。設定をOFFにすると、\nダウンロードしていないボイスは再生されなくなります。";

			public const string Setting0056 = "エフェクト";
			public const string Setting0057 = "LIVE中の一部エフェクトの表示設定です";

			public const string Setting0058 = "LIVEプレイ中の音量";

			public const string Setting0059 = "LIVEプレイ中の音量を初期設定に戻します。\nよろしいですか？";
			public const string Setting0060 = "リズムアイコンのスピードを初期設定に戻します。\nよろしいですか？";
			public const string Setting0061 = "音量を初期設定に戻します。\nよろしいですか？";

			public const string Setting0062 = "通常画質に設定されています。";
			public const string Setting0063 = "高画質に設定されています。";

			public const string Setting0065 = "トレチケタイム";
			public const string Setting0066 = "トレチケタイムのプッシュ通知をします";

			public const string Setting0067 = "自動";
			public const string Setting0068 = "右側を上にする";
			public const string Setting0069 = "左側を上にする";

			public const string Setting0070 = "画面表示設定";

			public const string Setting0071 = "端末の傾きを感知して自動回転するか、左右どちらかを上にして固定するかを選択できます";
			/// <summary>
			/// Repeats the sentence of Setting0071, ending in 。, then adds a second line after \n,
			/// so the two keys differ in length and line count.
			/// </summary>
			public const string Setting0072 = "端末の傾きを感知して自動回転するか、左右どちらかを上にして固定するかを選択できます。\n「自動」に設定しても、端末機能で画面の向きをロックしている場合は回転しません。";	//iPad版

			public const string Setting0073 = "LIVEプレイ中のSE";
			public const string Setting0074 = "タップ音";
			public const string Setting0075 = "フリック音";
			/// <summary>
			/// An ASCII space precedes the slot: 2 gives "SE 2".
			/// </summary>
			public const string Setting0076 = "SE {0}";
			//赤
			public const string Setting0077 = "LIVE開始前にこのポップアップを表示しない";
			//赤
			public const string Setting0078 = "スピードは、ユニット確認画面の「LIVE設定」からも変更できます";

			public const string Setting0079 = "リズムアイコンデザイン";	//追加
			public const string Setting0080 = "設定したリズムアイコンは練習LIVEで確認できます。";	//tips追加
			public const string Setting0081 = "楽曲タイプで色が変化します";
			public const string Setting0082 = "全楽曲で同じ色になります";

			public const string Setting0083 = "ミラー";
			public const string Setting0084 = "流れてくるリズムアイコンの位置を左右反転します";

			public const string Setting0085 = "ライン間隔設定";
			public const string Setting0086 = "ライン上のタップするポイントの間隔を設定します";
			public const string Setting0087 = "通常";
			public const string Setting0088 = "広い";

			public const string Setting0089 = "Backキー設定";
			public const string Setting0090 = "LIVEプレイ中にBackキーでポーズする設定です";

			public const string Setting0091 = "コミュLIVEの動作設定は保存されません。";

			public const string Setting0092 = "コミュLIVE動作設定";

			public const string Setting0093 = "歌詞表示";
			public const string Setting0094 = "歌詞を表示します";
			public const string Setting0095 = "紙吹雪";
			public const string Setting0096 = "ステージに紙吹雪が舞います";
			public const string Setting0097 = "[ff7a7a]動作設定が「3D標準」の場合のみ設定できます[-]";
			public const string Setting0098 = "[ff7a7a]端末が非対応のため設定できません[-]";

			public const string Setting0099 = "映像フィルタ";
			public const string Setting0100 = "MVに映像効果をかけます";

			public const string Setting0101 = "ノーマル";
			public const string Setting0102 = "ソフト";

			/// <summary>
			/// Setting0103 and Setting0104 are byte-for-byte copies of Setting0097 and Setting0098
			/// under separate keys.
			/// </summary>
			public const string Setting0103 = "[ff7a7a]動作設定が「3D標準」の場合のみ設定できます[-]";
			public const string Setting0104 = "[ff7a7a]端末が非対応のため設定できません[-]";

			//フレームレート
			public const string Setting0105 = "フレームレート";
			public const string Setting0106 = "映像のフレームレートを変更します";
			/// <summary>
			/// Setting0107 and Setting0108 are fixed labels; the frame rate appears only as text,
			/// not as a value that can be formatted.
			/// </summary>
			public const string Setting0107 = "60 FPS";
			public const string Setting0108 = "30 FPS";
			public const string Setting0109 = "画質";
			/// <summary>
			/// An ASCII space before the slot: 1 gives "TYPE 1".
			/// </summary>
			public const string Setting0110 = "TYPE {0}";
			public const string Setting0111 = "音質";
			public const string Setting0112 = "COMBO表示";
			public const string Setting0113 = "COMBOの表示サイズの設定です";
			public const string Setting0114 = "小さい";
			public const string Setting0115 = "アイドルの表示設定";
			public const string Setting0116 = "自分のアイドルを必ずセンターに表示する";
			//----------------
			// ショップ
			//----------------
			public const string Shop0001 = "ショップ";
			public const string Shop0002 = "各種ショップが利用できます";
			public const string Shop0003 = "スタミナ回復";
			public const string Shop0004 = "所属上限解放";
			public const string Shop0005 = "スタージュエル購入";
			public const string Shop0006 = "所持スター\nジュエル確認";
			public const string Shop0007 = "スタージュエルを[D33D98]{0}[-]個使用して";
			public const string Shop0008 = "スタミナを全回復しますか？";
			public const string Shop0009 = "今ならお得なキャンペーンも実施中ですよ♪";

			public const string Shop0010 = "資金決済法に基づく表示";
			public const string Shop0011 = "特定商取引法に基づく表示";
			public const string Shop0012 = "スタージュエル {0}個";
			/// <summary>
			/// Base count, then bonus count, with literal text between: (60, 5) gives "60個+おまけ5個".
			/// </summary>
			public const string Shop0013 = "{0}個+おまけ{1}個";
			/// <summary>
			/// The full-width yen sign U+FFE5 precedes an ungrouped number: 120 gives "￥120", and
			/// 10000 gives "￥10000" unless the argument is preformatted.
			/// </summary>
			public const string Shop0014 = "￥{0}";
			public const string Shop0015 = "購入";
			public const string Shop0016 = "購入キャンセル";

			public const string Shop0017 = "購入はキャンセルされました";
			public const string Shop0018 = "購入結果";
			/// <summary>
			/// Shop0019 and Shop0020 are two halves of one sentence; the first takes the count (50
			/// gives "スタージュエルを50個") and the second supplies the verb.
			/// </summary>
			public const string Shop0019 = "スタージュエルを{0}個";
			public const string Shop0020 = "購入しました";
			public const string Shop0021 = "スタミナが残った状態でスタージュエルを使用すると\n[D33D98]残っていたスタミナを足した状態[-]で回復します";//ポップアップ追加

			public const string Shop0022 = "スタージュエルまたはアイテムを使用して\nスタミナを回復しますか？";
			public const string Shop0023 = "スタミナ回復";
			public const string Shop0024 = "スタミナがMAXのため回復できません";
			public const string Shop0025 = "所属アイドル上限解放";
			/// <summary>
			/// One tagged amount: 10 gives "所属アイドル上限を[D33D98]10[-]解放しますか？".
			/// </summary>
			public const string Shop0026 = "所属アイドル上限を[D33D98]{0}[-]解放しますか？";
			public const string Shop0027 = "生年月日登録";

			public const string Shop0028 = "あなたの年齢によって1ヶ月に購入できる\n金額が決まっています。\n必ず正しい生年月日を入力してください。";
			public const string Shop0029 = "※あとから生年月日の変更はできません。";
			public const string Shop0030 = "生年月日(例：19830101)";
			public const string Shop0031 = "生年月日入力エラー";
			public const string Shop0032 = "正しい生年月日を入力してください";
			public const string Shop0033 = "生年月日確認";
			/// <summary>
			/// Three slots in year, month, day order with no zero-padding. Passing the arguments in
			/// another order swaps the fields with no error, since each slot just prints its value.
			/// </summary>
			public const string Shop0034 = "{0}年{1}月{2}日生まれで\n間違いありませんか？";
			public const string Shop0035 = "あとから変更はできません";
			public const string Shop0036 = "未成年の方へ";

			public const string Shop0037 = "必ず保護者の[D33D98]許可[-]をもらって\nから購入してください。";
			public const string Shop0038 = "【こうにゅうげんどがく】";

			public const string Shop0039 = "保護者の[D33D98]許可[-]はもらいましたか？";
			public const string Shop0040 = "保護者の許可について";

			public const string Shop0041 = "[D33D98]スタージュエル[-]を購入する際は\n保護者の[D33D98]許可[-]をもらってね。";

			public const string Shop0042 = "限度額超過";
			public const string Shop0043 = "今月の購入限度額を超過しています";

			public const string Shop0044 = "所持スタージュエル確認";
			public const string Shop0045 = "無償スタージュエルから先に消費されます";
			public const string Shop0046 = "スタージュエル\n購入";
			public const string Shop0047 = "合計スタージュエル";
			public const string Shop0048 = "有償スタージュエル";
			public const string Shop0049 = "無償スタージュエル";

			public const string Shop0050 = "[FF7A7A]16歳未満[-]";
			public const string Shop0051 = "[FF7A7A]1ヶ月[-]";
			public const string Shop0052 = "[FF7A7A]5000円まで[-]";
			public const string Shop0053 = "[FF7A7A]16歳以上20歳未満[-]";
			public const string Shop0054 = "[FF7A7A]20000円まで[-]";
			public const string Shop0055 = "所属上限";
			public const string Shop0056 = "価格";
			public const string Shop0057 = "20歳以上";
			public const string Shop0058 = "制限なし";

			public const string Shop0059 = "購入エラー";
			public const string Shop0060 = "購入に失敗したため、購入処理をリトライします";

			public const string Shop0061 = "購入が完了しました";
			public const string Shop0062 = "購入することができませんでした";
			public const string Shop0063 = "購入をキャンセルしました";

			/// <summary>
			/// One count slot, then three fixed lines of escalating steps; 2 gives
			/// "完了していない購入処理が2件あります" on the first line.
			/// </summary>
			public const string Shop0064 = "完了していない購入処理が{0}件あります\n再度ショップ画面に入り直してください\n直らない場合は、アプリを再起動してください\nそれでも直らない場合は、端末を再起動してください";
			public const string Shop0065 = "完了していない購入処理が{0}件あります\nアプリを終了して、もう一度起動してください";


			public const string Shop0066 = "スタージュエルの購入やスタミナ回復などはこちらです ! ";

			public const string Shop0067 = "購入処理が完了できませんでした\n\n通信がタイムアウトしたか、ストアに\nサインインしていない可能性があります\nストアにサインインしているかご確認ください\n\nサインインしている場合は、通信状況を確認し、再度ショップ画面に入り直してください\n\nそれでも購入処理が正しく行われない場合は、\nアプリや端末を再起動してください";

			public const string Shop0068 = "ルーム倉庫拡張";
			public const string Shop0069 = "ルーム倉庫拡張結果";
			public const string Shop0070 = "倉庫拡張";
			public const string Shop0071 = "倉庫拡張結果";
			/// <summary>
			/// One tagged amount: 50 gives "収納数を[D33D98]50[-]拡張しますか?", ending in an ASCII "?".
			/// Shop0085 has the same shape.
			/// </summary>
			public const string Shop0072 = "収納数を[D33D98]{0}[-]拡張しますか?";
			public const string Shop0073 = "これ以上収納数を拡張できません";
			public const string Shop0074 = "倉庫を拡張しました";
			public const string Shop0075 = "収納数";

			public const string Shop0076 = "女子寮追加";
			public const string Shop0077 = "女子寮数";
			public const string Shop0078 = "スタージュエルを[E13939]{0}[-]個使用して";
			public const string Shop0079 = "所持スタージュエルが不足しています";
			public const string Shop0080 = "ジュエル購入";
			public const string Shop0081 = "これ以上女子寮を追加できません";
			public const string Shop0082 = "[E13939]{0}[-]個";
			public const string Shop0083 = "女子寮追加結果";
			public const string Shop0084 = "女子寮を追加しました";
			public const string Shop0085 = "女子寮を[D33D98]{0}[-]追加しますか？";
			/// <summary>
			/// A single slot in one tag: 3 gives "[4080E0]3[-]".
			/// </summary>
			public const string Shop0086 = "[4080E0]{0}[-]";
			public const string Shop0087 = "{0}個";
			public const string Shop0088 = "女子寮へ";
			public const string Shop0089 = "ドレスショップ";

			//----------------
			// Sns
			//----------------

			public const string Sns0001 = "{0}の担当をしております{1}です。よろしくお願いします。\n名刺ID：{2}";
			public const string Sns0002 = "デレステ名刺";
			//----------------
			// Story
			//----------------
			public const string Story0001 = "メインコミュ選択";
			public const string Story0002 = "ストーリーを選んでください";
			public const string Story0003 = "アイドルコミュ選択";
			public const string Story0004 = "アイドルのタイプを選んでください ! ";
			/// <summary>
			/// The \n falls before the final character of the sentence, leaving "い ! " alone on the
			/// second line.
			/// </summary>
			public const string Story0005 = "アイドルを選んでくださ\nい ! ";
			public const string Story0006 = "ストーリーを選んでください";
			public const string Story0007 = "スペシャルコミュ選択";
			public const string Story0008 = "イベントを選んでください";
			public const string Story0009 = "ストーリーを選んでください";
			public const string Story0010 = "スタージュエルが足りません";

			public const string Story0011 = "戻る";
			public const string Story0012 = "スキップ";
			public const string Story0013 = "オート";
			public const string Story0014 = "停止";
			public const string Story0015 = "ログ";
			public const string Story0016 = "非表示";
			public const string Story0017 = "アイドルのみんなと\nコミュニケーションを\n取りましょう ! ";
			public const string Story0018 = "ストーリーコミュ";
			public const string Story0019 = "アイドルたちの日常を覗いてみましょう";
			public const string Story0020 = "アイドルコミュ";
			public const string Story0021 = "メモリアル";
			public const string Story0022 = "エピソード";
			public const string Story0023 = "コミュ情報";
			public const string Story0024 = "解放条件";
			public const string Story0025 = "ボーナス";
			public const string Story0026 = "以下の条件をクリアするとコミュが解放されます";
			public const string Story0027 = "の特訓をしてください";
			public const string Story0028 = "初回再生時に以下のボーナスが獲得できます";
			public const string Story0029 = "難易度{0}以上クリア\u3000";
			public const string Story0030 = "現在公開されているコミュはここまでです";
			public const string Story0031 = "イベントコミュ";
			public const string Story0032 = "ここではイベントのコミュがみられます !";

			public const string Story0033 = "このコミュをスキップしてもよろしいですか？";
			public const string Story0034 = "LIVEパート";
			public const string Story0035 = "コミュでのLIVEをスキップすることができます。\n新たなコミュ解放には、コミュLIVEではなく、\nLIVEでのクリアが必要になります。";
			public const string Story0036 = "LIVEへ";
			/// <summary>
			/// Opens a tag with no slot and no closing [-]: only the counter 話 is tagged.
			/// </summary>
			public const string Story0037 = "[000000]話";
			public const string Story0038 = "コミュ解放まであと";
			/// <summary>
			/// Story0039–Story0041 are the units 億 (ten to the eighth), 万 (ten thousand) and the
			/// counter 人. They can be joined by hand; for example 123456 can be written as "12"
			/// with 万, then "3456" with 人, giving "12万3456人".
			/// </summary>
			public const string Story0039 = "億";
			public const string Story0040 = "万";
			public const string Story0041 = "人";

			/// <summary>
			/// Ends by opening a white tag with no text after it, so any text concatenated
			/// afterwards falls inside that tag.
			/// </summary>
			public const string Story0042 = "[ffffff]解放条件[-]\n[ffffff]";
			/// <summary>
			/// Story0043–Story0046 each end in \n, so stacking several gives one condition per
			/// line; 20 gives "プロデューサーレベル20" followed by a newline.
			/// </summary>
			public const string Story0043 = "プロデューサーレベル{0}\n";
			public const string Story0044 = "[ffffff]解放条件:アイドルの特訓\n";
			/// <summary>
			/// Name in corner brackets, then a level: ("A", "PRO") gives "「A」難易度PRO以上クリア" and a
			/// newline.
			/// </summary>
			public const string Story0045 = "「{0}」難易度{1}以上クリア\n";
			public const string Story0046 = "ファン数{0}達成\n";
			public const string Story0047 = "プロデューサーレベル{0}レベル以上";
			public const string Story0048 = "難易度{0}以上クリア";
			public const string Story0049 = "ファン数{0}以上\n";
			public const string Story0050 = "このカテゴリのアイドルはいません";
			/// <summary>
			/// Story0051–Story0053 use the wave dash 〜 (U+301C), while NameCard0070 and Story0058
			/// use the full-width tilde ～ (U+FF5E); they look alike but compare unequal.
			/// </summary>
			public const string Story0051 = "あ〜さ";
			public const string Story0052 = "た〜は";
			public const string Story0053 = "ま〜わ";
			public const string Story0054 = "コミュ達成ボーナス";
			public const string Story0055 = "特訓へ";
			/// <summary>
			/// The slot is tagged and the text switches tags without [-]: 3 gives
			/// "[bb22bb]3[000000]話". Story0075 adds a total: (3, 10) gives "[bb22bb]3[000000]/10話".
			/// </summary>
			public const string Story0056 = "[bb22bb]{0}[000000]話";
			public const string Story0057 = "全て";
			public const string Story0058 = "{0}～{1}";

			public const string Story0059 = "コミュLIVEをプレイしますか？";
			public const string Story0060 = "{0}イベントpt";
			public const string Story0061 = "ボイスデータダウンロード";
			public const string Story0062 = "ボイスを再生しますか？";
			public const string Story0063 = "再生する場合、ボイスデータをダウンロードします。";
			public const string Story0064 = "コミュのボイスデータは、アプリ起動時に都度\n\u3000\u3000削除されます。";

			public const string Story0065 = "ボイスなし";
			public const string Story0066 = "ボイスあり";
			public const string Story0067 = "エクストラコミュ";
			public const string Story0068 = "五十音";
			public const string Story0069 = "五十音順";

			public const string Story0070 = "未開放";
			public const string Story0071 = "ファン数";
			public const string Story0072 = "{0}/{1}";
			public const string Story0073 = "設定なし";
			public const string Story0074 = "解放する";
			public const string Story0075 = "[bb22bb]{0}[000000]/{1}話";
			/// <summary>
			/// One slot for what is lacking, inside one tag: "A" gives "[FF7A7A]Aが足りません[-]".
			/// </summary>
			public const string Story0076 = "[FF7A7A]{0}が足りません[-]";
			public const string Story0077 = "プロダクションのみなさんともコミュニケーションを取りましょう !";

			//----------------
			// システム
			//----------------
			public const string System0001 = "日付が変わりました";
			/// <summary>
			/// System0002–System0004 are progress templates with a literal percent sign after an
			/// ASCII space and the slot: 42 gives "ゲーム起動中 42%".
			/// </summary>
			public const string System0002 = "ゲーム起動中 {0}%";
			public const string System0003 = "データロード中 {0}%";
			public const string System0004 = "データダウンロード中 {0}%";

			public const string System0005 = "エラー";	//アップデートが必要なケース
			/// <summary>
			/// One slot on its own line after the first sentence, then three more fixed lines; "A"
			/// gives "…あります", a newline, "Aから", a newline, then the rest.
			/// </summary>
			public const string System0006 = "新しいバージョンがあります\n{0}から\nアップデートを行ってください\nアプリを削除するとセーブデータが消えます\n必ずストアから更新を行ってください";

			public const string System0007 = "新しいデータがあります\nダウンロード画面へ移動してください";

			public const string System0008 = "通信エラー";	//リトライが必要なケース
			public const string System0009 = "通信が切断されました\nタイトルへ戻ります";

			public const string System0010 = "ダウンロードエラー";	//アセットエラー
			public const string System0011 = "通信タイムアウトしました";
			public const string System0012 = "通信エラーが発生しました";
			public const string System0013 = "空き容量がないため、\nダウンロードに失敗しました\nアプリを終了して容量を確認してください";
			public const string System0014 = "引き継ぎデータの作成に失敗しました";
			public const string System0015 = "現在引き継ぎ設定を停止しております\n再開までお待ちください";
			public const string System0016 = "引き継ぎ設定をキャンセルしました";
			public const string System0017 = "既にデータの引き継ぎに成功しています\nゲームを再起動します";
			public const string System0018 = "データの引き継ぎに失敗しました";
			public const string System0019 = "引き継ぎをキャンセルしました";
			public const string System0020 = "Google Play ストア";
			public const string System0021 = "App Store";

			/// <summary>
			/// Three slots in order: message, error code, then ID. ("M", 500, "X") gives "M", a
			/// newline, the fixed contact line, then "エラーコード：500" and "あなたのID：X" on their own lines
			/// with full-width colons.
			/// </summary>
			public const string System0022 = "{0}\nゲーム内の「メニュー」⇒「サポート」⇒「お問い合わせ」よりお問い合わせください。\nエラーコード：{1}\nあなたのID：{2}";	//サポートポップアップ

			public const string System0023 = "入力したミドリカワIDは\n既に使用されています。\nひとつのミドリカワIDに対して複数回引き継ぎ設定を行うことはできません。";
			public const string System0024 = "引き継ぎが完了した端末です。\n再度この端末でゲームをプレイするにはアプリをアンインストールした後再度インストールをしてください。";

			//メンテナンス
			public const string System0025 = "メンテナンス";
			public const string System0026 = "現在メンテナンス中です";
			public const string System0027 = "現在この機能はメンテナンス中です";

			public const string System0028 = "データ引き継ぎ";
			public const string System0029 = "【引き継ぎの流れ】";
			/// <summary>
			/// Circled digits ① to ③ mark the steps, each separated by a blank line from \n\n.
			/// </summary>
			public const string System0030 = "①引き継ぎ設定したい端末から専用ページにアクセスし、データをミドリカワIDに登録して引き継ぎ準備を完了させます。\n\n②新しい端末からデータ引き継ぎのメニューを開きます。\n\n③「引き継ぎ入力」から専用ページにアクセスし案内に従って入力を完了してください。";
			/// <summary>
			/// Starts with a \n, and wraps the warning in [c][ff7a7a]…[-][/c], closing the color
			/// before [/c]; System0036 repeats the pattern.
			/// </summary>
			public const string System0031 = "\n専用ページにアクセスして引き継ぎ設定を実行します。\nページの案内に従って引き継ぎの準備を進めてください。\n\n[c][ff7a7a]必ず注意事項を読んでから引き継ぎ設定を行ってください。[-][/c]\n\n引き継ぎを開始してよろしいですか？";
			public const string System0032 = "データ引き継ぎ設定完了";
			public const string System0033 = "引き継ぎの設定が完了しました。\n新しい端末から引き継ぎを行うことが出来ます。";

			public const string System0034 = "\n\n＊異なるOS間で引き継ぎを行う場合、\n\u3000[c][d33d98]取得済みのスタージュエルは消滅します（無料配布分も含む）[-][/c]。\n\u3000プレゼントボックス内の未受取りスタージュエルは引き継がれます。\n\u3000必ず引き継ぎ前の端末でスタージュエルを使い切ってから引き継ぎを行ってください。\n\u3000異なるOS間で引き継ぎを行った際に消滅したスタージュエルは、\n\u3000補てんの対象外となりますことを予めご了承ください。\n\n＊ひとつのミドリカワIDで保存できる引き継ぎデータはひとつだけです。\n\n＊ひとつのミドリカワIDに引き継ぎデータを保存できるのは1度だけです。\n\n＊ミドリカワIDに保存した引き継ぎデータの削除、変更、上書きには\n\u3000原則対応しておりません。\n";

			public const string System0035 = "ゲームデータの引き継ぎ設定は完了しています。\n\nメールアドレス変更やパスワード紛失などの場合は\nミドリカワIDのWEBサイト内より設定が可能です。";
			public const string System0036 = "専用ページにアクセスして引き継ぎ入力を実行します。\nページの案内に従って引き継ぎを完了してください。\n\n[c][ff7a7a]必ず注意事項を読んでから引き継ぎ準備を行ってください。[-][/c]\n\n引き継ぎを開始してよろしいですか？";
			public const string System0037 = "日付変更";

			/// <summary>
			/// The row of ASCII hyphens is part of the value, and its length is fixed; blank lines
			/// surround it before the tagged heading.
			/// </summary>
			public const string System0038 = "\n\n----------------------------------------------------------------------------------\n\n[c][ff7a7a]注意事項[-][/c]";
			public const string System0039 = "起動エラー";
			public const string System0040 = "データの読み込みに失敗しました\nタイトル画面でキャッシュクリアを\n実行して下さい";

			public const string System0041 = "イベント期間外";
			public const string System0042 = "データの読み込みに失敗しました。\n\nタイトル画面から\n再度LIVEを開始してください。";

			public const string System0043 = "データ読み込みエラー";
			public const string System0044 = "起動時データが更新されています";
			public const string System0045 = "ゲームを再起動します";

			public const string System0046 = "エラーが発生したため\n楽曲選択画面に戻ります";
			public const string System0047 = "エラーが発生したため\nタイトル画面に戻ります";

			public const string System0048 = "プレイ期間外";
			public const string System0049 = "交換期間外";

			public const string System0050 = "新しいデータがあります\n起動後にダウンロード画面に移動します";

			public const string System0100 = "ファイルエラー";
			public const string System0101 = "ロードに失敗しました。\nゲームを再起動します。";
			public const string System0102 = "データ保存エラー";
			public const string System0103 = "データを保存できません。\nアプリを本体メモリに移動するか、本体を再起動してください。\nそれでも問題が解決出来ない場合は、サポートに問い合わせください。";

			public const string System0104 = "イベント期間は終了しました\nゲームを再起動します。";	//ローカルイベント用、ギガイベント用ではない（ギガはイベント画面に戻るのみ）

			public const string System0105 = "マッチングエラー";
			public const string System0106 = "イベント参加条件を満たしていません\nタイトル画面に戻ります";
			public const string System0107 = "マッチングに失敗しました\nイベントTOPに戻ります";

			public const string System0108 = "アイテム交換エラー";
			public const string System0109 = "所持アイテム数が上限に達していたため、交換できませんでした。";

			public const string System0110 = "コミュ解放期間外";	//ギガイベント用
			public const string System0111 = "コミュの解放期間は終了しました\nタイトル画面に戻ります";

			/// <summary>
			/// System0112 and System0113 take the same one-word slot: "A" gives "A不足" and
			/// "Aが不足しています".
			/// </summary>
			public const string System0112 = "{0}不足";
			public const string System0113 = "{0}が不足しています";

			public const string System0114 = "既に解放されているコミュです";

			public const string System0115 = "アイテム使用期限切れ";
			public const string System0116 = "アイテムの使用期限が切れています\n\nタイトル画面に戻ります";

			public const string System0117 = "使用期限のお知らせ";
			public const string System0118 = "以下のアイテムの使用期限が近づいています";
			/// <summary>
			/// One slot for the remaining time, printed as given: "3日" gives "使用期限まであと3日".
			/// </summary>
			public const string System0119 = "使用期限まであと{0}";
			public const string System0120 = "使用期限を過ぎると自動的に消失します";
		}
	}
}
