/*
 * Converts between epoch seconds, date strings and DateTime values, and estimates the current
 * server time from the server and client timestamps kept in TempData. GetServerTimeStamp moves the
 * last server time forward by the seconds the device clock has advanced since then, and the
 * countdown and over-time helpers build on it. Period checks read start and end strings either as
 * device-local time or, through ConvertJstTimeStringToUtc, as Japan time, and include both ends.
 * Display helpers format month/day/hour/minute strings, a weekday kanji and color-tagged
 * countdowns. The time-of-day buckets use the scene's fixed access time and stay at daytime until
 * the tutorial step is Finish.
 */
namespace Stage
{
    public class TimeUtil
    {
        /// <summary>
        /// Its Kind is Unspecified, so UNIX_EPOCH.AddSeconds(x).ToLocalTime() treats the sum as
        /// UTC, and subtracting it from a value already made universal yields epoch seconds.
        /// </summary>
        private static readonly System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Seconds per day, hour and minute, used to split a remaining-seconds count into units.
        /// </summary>
        public const int DAY_SECOND = 24*60 * 60;
        public const int HOUR_SECOND = 60 * 60;
        public const int MINUTE_SECOND = 60;

        /// <summary>
        /// Hour boundaries for GetTimeZone; each is the first hour of its bucket, so hours below 5
        /// and from 19 up are night.
        /// </summary>
        private const int START_DAYTIME = 5;
        private const int START_EVENING = 16;
        private const int START_NIGHT = 19;

        // キャラタップボイス再生時間帯.
        private const int START_CHARA_VOICE_MORNING = 7;
        /// <summary>
        /// End hours are exclusive, so morning is 7 to 9, noon 12 to 13, and night 22 to 23,
        /// because Hour never reaches 24.
        /// </summary>
        private const int END_CHARA_VOICE_MORNING = 10;
        private const int START_CHARA_VOICE_NOON = 12;
        private const int END_CHARA_VOICE_NOON = 14;
        private const int START_CHARA_VOICE_NIGHT = 22;
        private const int END_CHARA_VOICE_NIGHT = 24;

        /// <summary>
        /// サーバー経由で得られた時間をもとに現在時間を取得する
        /// </summary>
        /// <returns></returns>
        public static long GetServerTimeStamp()
        {
            // Seconds the device clock has moved since the last server sync; it is clamped to 0 so
            // a clock set backwards cannot move server time back. Example: clientTime 1000, now
            // 1060, serverTime 5000 gives 5060.
            long clientDiff = GetClientTimeStamp() - SingletonMonoBehaviour<TempData>.instance.clientTime;
            if (clientDiff < 0)
            {
                clientDiff = 0;
            }
            long serverLastTime = SingletonMonoBehaviour<TempData>.instance.serverTime;
            return serverLastTime + clientDiff;
        }

        public static long GetServerAccessTime()
        {
            // Unlike GetServerTimeStamp, this is the stored value as-is, with no client elapsed
            // time added.
            long serverLastTime = SingletonMonoBehaviour<TempData>.instance.serverTime;
            return serverLastTime;
        }

        /// <summary>
        /// 端末から現在時刻をエポック秒で取得
        /// </summary>
        /// <returns></returns>
        public static long GetClientTimeStamp()
        {
            System.DateTime nowTime = System.DateTime.Now;
            nowTime = nowTime.ToUniversalTime();
            // The fractional part is dropped by the cast, so the result is whole seconds.
            return (long)(nowTime - UNIX_EPOCH).TotalSeconds;
        }

        public static System.DateTime GetDateTime()
        {
            System.DateTime dtDateTime = UNIX_EPOCH;
            dtDateTime = dtDateTime.AddSeconds(GetServerTimeStamp());
            // Shifts the estimated server instant into the device's time zone, so Hour and Day
            // follow local wall-clock time.
            dtDateTime = System.TimeZone.CurrentTimeZone.ToLocalTime(dtDateTime);
            return dtDateTime;
        }

        public static System.DateTime GetDateTimeFromTimeStamp(long timeStamp)
        {
            System.DateTime dtDateTime = UNIX_EPOCH;
            dtDateTime = dtDateTime.AddSeconds(timeStamp);
            dtDateTime = System.TimeZone.CurrentTimeZone.ToLocalTime(dtDateTime);
            return dtDateTime;
        }

        /// <summary>
        /// サーバーアクセス時刻を日本時間で取得する
        /// </summary>
        /// <returns></returns>
        public static System.DateTime GetJapanDateTimeFromServerAccessTime()
        {
            // Uses the raw last-access time, not the advanced estimate, and a fixed +9 hour shift
            // instead of the device zone.
            return ToUserDateTimeJapan(GetServerAccessTime());
        }

        /// <summary>
        /// 2つのエポック秒時刻が指定した日付と同じかを判定する.
        /// </summary>
        public static bool IsSameDay(long stamp1, long stamp2)
        {
            // Both stamps are compared by local calendar date, so two instants a few seconds apart
            // across local midnight count as different days.
            System.DateTime date1 = UNIX_EPOCH.AddSeconds(stamp1).ToLocalTime().Date;
            System.DateTime date2 = UNIX_EPOCH.AddSeconds(stamp2).ToLocalTime().Date;
            if (date1 == date2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// yyyy-MM-dd HH:mm:ss TのUnixTime化
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static long ToUnixTime(string str)
        {
            // A null string maps to epoch 0; any other string goes to DateTime.Parse, which throws
            // on text it cannot read.
            if (str == null)
            {
                return 0;
            }
            // The parsed value has no zone, so ToUniversalTime reads it as device-local time.
            return ToUnixTime(System.DateTime.Parse(str));
        }

        public static long ToUnixTime(System.DateTime dateTime)
        {
            dateTime = dateTime.ToUniversalTime();
            return (long)(dateTime - UNIX_EPOCH).TotalSeconds;
        }

        public static long GetElapsedTime(System.DateTime baseDateTime, System.DateTime dateTime)
        {
            // Positive when dateTime is later than baseDateTime, in whole seconds.
            return (ToUnixTime(dateTime) - ToUnixTime(baseDateTime));
        }
        /// <summary>
        /// 現在時刻から指定した2つの時間の間かを判定する.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="checkTime">判定する時間、指定しない場合は現在時刻から判定</param>
        /// <returns></returns>
        public static bool IsTermTime(string startDate, string endDate, long checkTime=0)
        {
            // 比較する時間が設定されてない場合は現在時刻から比較.
            var time = checkTime == 0 ? (long)SingletonMonoBehaviour<TempData>.instance.serverTime : checkTime;
            // Both bounds are read as device-local wall time, unlike IsTermTimeConvertDataJapan
            // which reads them as Japan time.
            var start = ToUnixTime(startDate);
            var end = ToUnixTime(endDate);
            
            // 開始時間からのディフ
            var sDeff = time - start;
            // 終了時間からのディフ
            var eDeff = time - end;

            // Both ends are inclusive: time equal to start or equal to end returns true.
            if (sDeff < 0)
            {
                return false;
            }

            if (eDeff > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 日本時間で判定
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="checkTime"></param>
        /// <returns></returns>
        public static bool IsTermTimeConvertDataJapan(string startDate, string endDate, long checkTime = 0)
        {
            switch (startDate)
            {
                // An empty start means open-ended from the epoch; only the empty string is
                // replaced, so a null value still reaches Parse.
                case "":
                    startDate = "1970-01-01 00:00:00";
                    break;
            }

            switch (endDate)
            {
                case "":
                    // An empty end is replaced by a fixed far bound so the period has no practical
                    // end.
                    endDate = "2030-12-31 23:59:59";
                    break;
            }

            // 比較する時間が設定されてない場合は現在時刻から比較.
            var time = checkTime == 0 ? (long)SingletonMonoBehaviour<TempData>.instance.serverTime : checkTime;
            // Both bounds become epoch seconds for the given Japan wall-clock time, whatever the
            // device zone.
            var start = ConvertJstTimeStringToUtc(startDate);
            var end = ConvertJstTimeStringToUtc(endDate);
            
            // 開始時間からのディフ
            var sDeff = time - start;
            // 終了時間からのディフ
            var eDeff = time - end;

            if (sDeff < 0)
            {
                return false;
            }

            if (eDeff > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// OverTime TimeStamp格納
        /// </summary>
        /// <param name="borderDate"></param>
        /// <returns></returns>
        public static bool IsOverTime(string borderDate)
        {
            // Compares against the advanced server estimate, not the stored access time; reaching
            // the border exactly already counts as over.
            var checkTime = GetServerTimeStamp();
            var time = ToUnixTime(borderDate);
            var deff = checkTime - time;
            if (deff < 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// yyyy-MM-dd HH:mm:ss TのUserTimeStamp化
        /// </summary>
        /// <param name="str">"yyyy-MM-dd HH:mm:ss"のデータ</param>
        /// <returns>"MM/dd HH:mm" 1月始まり 0時始まりに変更</returns>
        public static string ToUserTime(string str)
        {
            // Hour and minute are zero-padded to two digits here, while the long overload pads
            // hour to one digit.
            System.DateTime date = System.DateTime.Parse(str);
            return string.Format("{0:00}/{1:00} {2:00}:{3:00}",
                date.Month,
                date.Day,
                date.Hour,
                date.Minute);
        }

        /// <summary>
        /// yyyy-MM-dd HH:mm:ss TのUserTimeStamp化
        /// </summary>
        /// <param name="str">"yyyy-MM-dd HH:mm:ss"のデータ</param>
        /// <returns>"MM/dd" 1月始まり</returns>
        public static string ToUserTimeOnlyDate(string str)
        {
            System.DateTime date = System.DateTime.Parse(str);
            return string.Format("{0:00}/{1:00}",
                date.Month,
                date.Day);
        }

        public static string ToUserTime(long unixTime)
        {
            // No zone conversion is applied, so the fields are UTC ones; ToUserLocalTime and
            // ToUserTimeJapan give local and +9 hour variants.
            System.DateTime date = UNIX_EPOCH.AddSeconds(unixTime);
            return string.Format("{0:00}/{1:00} {2:0}:{3:00}",
                date.Month,
                date.Day,
                date.Hour,
                date.Minute);
        }

        public static string ToUserLocalTime(long unixTime)
        {
            System.DateTime date = UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
            return string.Format("{0:00}/{1:00} {2:0}:{3:00}",
                date.Month,
                date.Day,
                date.Hour,
                date.Minute);
        }

        public static string ToUserLocalTimeHomeBannerFormat(long unixTime)
        {
            System.DateTime date = UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
            // Full timestamp with zero padding in the same year-month-day hour:minute:second
            // layout the string parsers accept.
            return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}",
                date.Year,
                date.Month,
                date.Day,
                date.Hour,
                date.Minute,
                date.Second);
        }

        public static string ToUserTimeTerm(string startDate, string endDate)
        {
            // Each end passes through the string overload of ToUserTime, so both must be
            // parseable.
            return ToUserTime(startDate) + "～" + ToUserTime(endDate);
        }

        public static System.DateTime ToUserDateTimeJapan(long unixTime)
        {
            System.DateTime date = UNIX_EPOCH.AddSeconds(unixTime);

            // 日本はグリニッジ時刻から9時間の時差がある
            System.TimeSpan timeSpan = new System.TimeSpan(0,9,0,0);
            // A fixed +9 hours with no zone lookup; the returned value's fields show Japan wall
            // time but its Kind is still Unspecified.
            date = date.Add(timeSpan);

            return date;
        }

        /// <summary>
        /// 日本時間に基づいた ユーザー時刻を取得する
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns></returns>
        public static string ToUserTimeJapan(long unixTime)
        {
            System.DateTime date = UNIX_EPOCH.AddSeconds(unixTime);

            // 日本はグリニッジ時刻から9時間の時差がある
            System.TimeSpan timeSpan = new System.TimeSpan(0,9,0,0);
            date = date.Add(timeSpan);

            return string.Format("{0:00}/{1:00} {2:0}:{3:00}",
                date.Month,
                date.Day,
                date.Hour,
                date.Minute);
        }

        public static string ToDayOfWeek(System.DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case System.DayOfWeek.Sunday:
                    return "日";

                case System.DayOfWeek.Monday:
                    return "月";

                case System.DayOfWeek.Tuesday:
                    return "火";

                case System.DayOfWeek.Wednesday:
                    return "水";

                case System.DayOfWeek.Thursday:
                    return "木";

                case System.DayOfWeek.Friday:
                    return "金";

                case System.DayOfWeek.Saturday:
                    return "土";
            }
            // Reached only for values outside the seven defined DayOfWeek members.
            return string.Empty;
        }

        public enum eTimeZone
        {
            DayTime = 0,
            Evening,
            Night,

            Max
        }

        /// <summary>
        /// 朝昼夜の時間帯を取得
        /// </summary>
        /// <returns></returns>
        public static eTimeZone GetTimeZone(bool isLastTime = false)
        {
            // チュートリアル中は昼固定.
            LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            // Any step other than Finish forces daytime, whatever the clock says.
            if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
            {
                return eTimeZone.DayTime;
            }

            // シーンの時間を取得（固定的に使うため
            var unixTime = SingletonMonoBehaviour<SceneManager>.instance.GetSceneServerAccessTime();
            if (isLastTime)
            {
                // isLastTime swaps the scene's fixed access time for the latest stored server
                // time, so the bucket can differ from the one the scene was built with.
                unixTime = SingletonMonoBehaviour<TempData>.instance.serverTime;
            }
            System.DateTime accessTime = GetDateTimeFromTimeStamp(unixTime);
            int hour = accessTime.Hour;
            // Worked hours: 4 gives Night, 5 and 15 give DayTime, 16 and 18 give Evening, 19 gives
            // Night.
            if (hour < START_DAYTIME)
            {
                return eTimeZone.Night;
            }
            if (hour < START_EVENING)
            {
                // 5時～15時:昼
                return eTimeZone.DayTime;
            }
            if (hour < START_NIGHT)
            {
                // 16時～18時:夕方
                return eTimeZone.Evening;
            }
            // 19時～4時:夜
            return eTimeZone.Night;
        }

        /// <summary>
        /// キャラタップボイス再生時間帯を取得
        /// </summary>
        /// <returns></returns>
        public static eCharaVoiceTimeZone GetCharaVoiceTimeZone()
        {
            // チュートリアル中は昼固定.
            LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            // During the tutorial, Morning is returned only as a placeholder value.
            if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
            {
                // キャラタップボイスなしなのでボイスを取らない為だけ.
                return eCharaVoiceTimeZone.Morning;
            }

            // シーンの時間を取得（固定的に使うため
            var unixTime = SingletonMonoBehaviour<SceneManager>.instance.GetSceneServerAccessTime();
            System.DateTime accessTime = GetDateTimeFromTimeStamp(unixTime);
            int hour = accessTime.Hour;


            // Hours outside the three windows, such as 10, 11, 14 to 21 and 0 to 6, fall through
            // to None.
            if (hour >= START_CHARA_VOICE_MORNING && hour < END_CHARA_VOICE_MORNING)
            {
                return eCharaVoiceTimeZone.Morning;
            }
            if (hour >= START_CHARA_VOICE_NOON && hour < END_CHARA_VOICE_NOON)
            {
                return eCharaVoiceTimeZone.Noon;
            }
            if (hour >= START_CHARA_VOICE_NIGHT && hour < END_CHARA_VOICE_NIGHT)
            {
                return eCharaVoiceTimeZone.Night;
            }
            return eCharaVoiceTimeZone.None;
        }

        /// <summary>
        /// キャラタップボイス。どの時間帯かを返す.
        /// </summary>
        public enum eCharaVoiceTimeZone
        {
            /// <summary>
            /// None is -1 so Morning starts at 0 and Max equals the count of real windows.
            /// </summary>
            None = -1,
            Morning,
            Noon,
            Night,

            Max
        }

        /// <summary>
        /// 残り時間を取得
        /// </summary>
        /// <param name="limitTimeStamp"></param>
        /// <returns></returns>
        public static string GetRestTimeString(long limitTimeStamp)
        {
            string remainStr = null;

            // 残り時間
            long remainTimeStamp = limitTimeStamp - GetServerTimeStamp();

            // 1日以上
            if (remainTimeStamp >= DAY_SECOND)
            {
                // Integer division floors positive values: 90000 seconds gives 1 day, 7200 gives 2
                // hours.
                int remainDay = (int)(remainTimeStamp / DAY_SECOND);
                remainStr = string.Format("あと{0}日", remainDay);
                return remainStr;
            }

            // 1時間以上
            if (remainTimeStamp >= HOUR_SECOND)
            {
                int remainHour = (int)(remainTimeStamp / HOUR_SECOND);
                remainStr = string.Format("あと{0}時間", remainHour);
                return remainStr;
            }

            // 1時間未満
            int remainMinutes = (int)(remainTimeStamp / MINUTE_SECOND);
            // Under a minute, and any past limit, show 0 minutes: 59 seconds gives 0, and
            // negatives are clamped.
            if (remainMinutes <= 0)
            {
                remainMinutes = 0;
            }
            remainStr = string.Format("あと{0}分", remainMinutes);
            return remainStr;
        }

        /// <summary>
        /// 残り時間詳細
        /// </summary>
        /// <param name="limitTimeStamp"></param>
        /// <returns></returns>
        public static string GetRestTimeStringDetail(long limitTimeStamp)
        {
            string remainStr = null;

            // 残り時間
            long remainTimeStamp = limitTimeStamp - GetServerTimeStamp();

            // X日
            int remainDay = (int)remainTimeStamp / TimeUtil.DAY_SECOND;
            // X時間
            int remainHour = (int)remainTimeStamp / TimeUtil.HOUR_SECOND % 24;
            // X分
            int remainMinutes = (int)remainTimeStamp / TimeUtil.MINUTE_SECOND % 60;
            // X秒
            int remainSeconds = (int)remainTimeStamp % 60;
            // Only the two largest non-zero units are shown; 3725 seconds gives 1時間02分 with
            // minutes padded to two digits.
            if (remainDay > 0)
            {
                // 1日以上
                remainStr = string.Format("{0}日{1}時間", remainDay, remainHour);
            }
            else if (remainHour > 0)
            {
                // 1時間以上
                remainStr = string.Format("{0}時間{1:D2}分", remainHour, remainMinutes);
            }
            else if (remainMinutes > 0)
            {
                // 1分以上
                remainStr = string.Format("{0}分{1}秒", remainMinutes, remainSeconds);
            }
            else
            {
                // 1分未満
                remainStr = string.Format("{0}秒", remainSeconds);
            }
            return remainStr;
        }

        /// <summary>
        /// 残り時間 テキストに色付け
        /// </summary>
        /// <param name="limitTimeStamp"></param>
        /// <returns></returns>
        public static string GetLimitTimeColorString(long limitTimeStamp)
        {
            string remainStr = null;

            // 残り時間
            long remainTimeStamp = limitTimeStamp - GetServerTimeStamp();
            // X日
            int remainDay = (int)remainTimeStamp / TimeUtil.DAY_SECOND;
            // X時間
            int remainHour = (int)remainTimeStamp / TimeUtil.HOUR_SECOND % 24;
            // X分
            int remainMinutes = (int)remainTimeStamp / TimeUtil.MINUTE_SECOND % 60;
            // X秒
            int remainSeconds = (int)remainTimeStamp % 60;
            
            // Because C# % keeps the dividend's sign, a limit passed by a non-whole number of
            // minutes gives negative seconds and returns the fixed zero text.
            if (remainSeconds < 0 )
            {
                return "[2D2D2D]あと00秒[-]";
            }

            // A day or more uses the first color tag; under a day uses the second, and [-] closes
            // the tag.
            if (remainDay > 0)
            {
                // 1日以上
                remainStr = string.Format("[2D2D2D]あと{0}日{1}時間[-]", remainDay, remainHour);
            }
            else if (remainHour > 0)
            {
                // 1時間以上
                remainStr = string.Format("[FF7A7A]あと{0}時間{1:D2}分[-]", remainHour, remainMinutes);
            }
            else if (remainMinutes > 0)
            {
                // 1分以上
                remainStr = string.Format("[FF7A7A]あと{0}分{1}秒[-]", remainMinutes, remainSeconds);
            }
            else
            {
                // 1分未満
                remainStr = string.Format("[FF7A7A]あと{0}秒[-]", remainSeconds);
            }
            return remainStr;
        }

        /// <summary>
        /// ログインボーナスと同じ処理(アイキャッチ状態で使用)
        /// </summary>
        /// <returns></returns>
        public static bool is24hoursLeft(long limitTimeStamp)
        {
            // 残り時間
            long remainTimeStamp = limitTimeStamp - GetServerTimeStamp();
            // X日
            int remainDay = (int)remainTimeStamp / TimeUtil.DAY_SECOND;
            // True when less than one full day remains, including limits already past.
            if (remainDay > 0)
            {
                // 1日以上
                return false;
            }
            return true;
        }
        /// <summary>
        /// 日本時刻のデータを変換する
        /// </summary>
        /// <returns></returns>
        public static long ConvertJstTimeStringToUtc( string timeString)
        {
            // 日本時間タイムスパン
            System.TimeSpan jstTimeSpan = new System.TimeSpan(9, 0, 0);
            // 端末のタイムスパン
            System.TimeSpan terminalTimeSpan = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);

            // 端末UTCオフセット
            long deviceTimeOffset = (long)jstTimeSpan.TotalSeconds - (long)terminalTimeSpan.TotalSeconds;
            // UTC
            var utc = ToUnixTime(System.DateTime.Parse(timeString));
            
            // JSTから端末とのオフセットを引いたエポック秒に変換
            var result = utc - deviceTimeOffset;

            return result;
        }
    }
}
