/// <summary>
/// ルームアイテム初期配置特殊モデル系ID.
/// </summary>
namespace Stage.Room {
	public enum RoomItemSpecialId : int {
		/// <summary>
		/// Main ids run from 1001 to 1008 and sub-side ids start at 2001. New ids stay inside their
		/// range.
		/// </summary>
		CihiroDesk			= 1001,		// バーチャル千尋机.
		Transparent			= 1002,		// 全面透過設定.
		SoundBooth			= 1003,		// モニターブース用スピーカー.
		RandamAppearance	= 1004,		// ランダム出現アイテム.
		Gift				= 1005,		// プレゼント用アイテム.
		TextDraw			= 1006,		// 文字を描けるアイテム.
		VoicePlay			= 1007,		// ボイスが再生出来るかもしれないアイテム.
		WaitRandomAnimeSe	= 1008,		// 待機ランダムアニメSe(飽きさせない用ランダムSE).

		// サブ側の機能は 2000番台で管理.
		SubRoomItemCharaVoice	= 2001,	// ボイスの再生.
		SubBuildScale			= 2002,	// マウス（ルームアイテム）操作で回転.
		SubLiveItemNameChange	= 2003,	// プレートの名称変更.
		SubBgAnimeSe			= 2004,	// 流れてる音変更.

	}
}
