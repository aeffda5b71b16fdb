using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// 汎用処理
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// A counting semaphore that never blocks: TryWait takes a slot when one is free, Post gives
        /// one back. Callers poll TryWait once a frame.
        /// </summary>
        public class LeanSemaphore
        {
            private int _count;

            public LeanSemaphore(int count)
            {
                _count = count;
            }

            public bool TryWait()
            {
                while (true)
                {
                    int count = _count;
                    if (count <= 0)
                    {
                        return false;
                    }
                    if (Interlocked.CompareExchange(ref _count, count - 1, count) == count)
                    {
                        return true;
                    }
                }
            }

            public void Post()
            {
                Interlocked.Increment(ref _count);
            }
        }

        /// <summary>
        /// ユーザー入力文字列の変換
        /// Drops control characters and characters outside the basic plane (emoji and the like),
        /// which names and comments may not hold.
        /// </summary>
        public static string ConvertInputText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsSurrogate(c) || char.IsControl(c))
                {
                    continue;
                }
                builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// CSV文字列を行ごとの ArrayList(列の文字列の ArrayList) に変換する
        /// With isHeader the first line holds the column names and is skipped. Quoted fields may
        /// hold commas, line breaks and doubled quotes; empty lines are skipped.
        /// </summary>
        public static ArrayList ConvertCSV(string text, bool isHeader = true)
        {
            var rows = new ArrayList();
            if (string.IsNullOrEmpty(text))
            {
                return rows;
            }

            var row = new ArrayList();
            var field = new StringBuilder();
            bool quoted = false;
            bool lineHasData = false;
            bool skipLine = isHeader;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                    continue;
                }

                switch (c)
                {
                case '"':
                    quoted = true;
                    lineHasData = true;
                    break;
                case ',':
                    row.Add(field.ToString());
                    field.Length = 0;
                    lineHasData = true;
                    break;
                case '\r':
                case '\n':
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (lineHasData || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        if (skipLine)
                        {
                            skipLine = false;
                        }
                        else
                        {
                            rows.Add(row);
                        }
                        row = new ArrayList();
                    }
                    field.Length = 0;
                    lineHasData = false;
                    break;
                default:
                    field.Append(c);
                    break;
                }
            }

            if (lineHasData || field.Length > 0)
            {
                row.Add(field.ToString());
                if (!skipLine)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// データのハッシュ(MD5 の16進小文字)
        /// </summary>
        public static string CreateHash(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(data);
                var builder = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; i++)
                {
                    builder.Append(hash[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// 実行プラットフォーム名 (the names the manifests use: Android, iOS, Standalone)
        /// </summary>
        public static string GetRuntimePlatform()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return "Android";
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "iOS";
            }
            return "Standalone";
        }

        /// <summary>
        /// 端末の地域コード (two letters, e.g. "JP")
        /// </summary>
        public static string GetRegionString()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
    }
}
