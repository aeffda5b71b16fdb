/*
 * "stop" fades the music out over the optional seconds (0.5 by default) and records "stop". Any
 * other name has its "bgm/" prefix removed and, if it differs from the recorded name, is played at
 * a volume scaled by the optional percentage.
 */
using Stage;

namespace Story {
	namespace Command {
		/// <summary>
		/// Bgm変更命令
		/// </summary>
		public class Bgm : Base {
			/// <summary>
			/// Bgmの演出
			/// </summary>
			private const float DEFAULT_FADE_TIME	= 0.5f;	
			private const int DEFAULT_VOLUME_RATE	= 100;	// むりなく再生できる音量の場合の倍率

			private string _playingBgm = string.Empty;	// 再生中の曲名

			/// <summary>
			/// 再生中の曲名
			/// </summary>
			public string playingBgm {
				get {
					return _playingBgm;
				}
			}

			/// <summary>
			/// コマンド実行処理
			/// </summary>
			public override void ExecCommand() {
				if( _args[ 0 ] == "stop" ) {	// 音楽停止コマンドは特別
					float fadeTime = (_args.Length > 1) ? float.Parse( _args[ 1 ] ) : DEFAULT_FADE_TIME;
					SingletonMonoBehaviour<AudioManager>.instance.StopFadeBgm( fadeTime );
					// Because "stop" is recorded, the track that was stopped plays again if it is
					// named next.
					_playingBgm = "stop";
				} else {
					string bgm = _args[ 0 ].Replace( "bgm/", string.Empty );
					if( bgm != _playingBgm ) {
						AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
						int volumeRate 		= (_args.Length > 1) ? int.Parse( _args[ 1 ] ) : DEFAULT_VOLUME_RATE;
						// With an option volume of 8, a rate of 150 gives 12, which is capped to
						// 10, and a rate of 50 gives 4.
						float bgmVolume		= (float)SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume * volumeRate * 0.01f;
						if( bgmVolume > 10 ) {
							bgmVolume			= 10;
						}

						audioManager.PlayBgmFromName( bgm , false );
						audioManager.VolumeUpdate_Bgm( bgmVolume, SingletonMonoBehaviour<LocalData>.instance.option.muteBgm );
						
						_playingBgm = bgm;
					}
				}

				base.ExecCommand();
			}

			/// <summary>
			/// コマンドで利用したい入力引数
			/// </summary>
			private enum Args {
				CueName,		// 曲の名前 or stopの文字列 or 停止する曲

				FadeTimeOrVolume,
				// stopの場合の秒数(省略可)
				// 歌を再生する際の音量の倍率(省略可)
				// 数字が入っていたらstop、文字だったら再生として受け取る
			}
		}
	}
}
