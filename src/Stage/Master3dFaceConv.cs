/*
 * Builds per-character face ID conversion tables from a parsed CSV, given as an ArrayList of rows
 * that are ArrayLists of strings. Row 0 holds source IDs, row 1 holds default IDs, and each later
 * row holds a character ID in column 0 followed by that character's converted IDs, aligned by
 * column with the header. Loading happens once, in the constructor. Until it completes, every
 * getter returns null, -1 or false. Callers map an ID to an index with GetCharaIndex, then pass
 * that index to GetCharaConvIds or GetCheekFlag.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Stage {
    public class Master3dFaceConv {
        public const int kFaceConvIDStart = 100;
        /// <summary>
        /// Set only at the end of a full load, so any early return for too few rows or columns
        /// leaves the getters inert instead of touching unallocated arrays.
        /// </summary>
        bool _loadOK = false;

        public int[] _srcIds;
        public int[] _defaultIds;
        public int[][] _convIdsArray;
        public int[] _charaIds;
        public bool[] _cheekFlags;

        public Master3dFaceConv(ArrayList list) {
            _loadOK = false;
            LoadCharaFaceConvCSV(list);
        }

        /// <summary>
        /// A row whose character ID failed to parse keeps a null entry, so a valid index can still
        /// return null.
        /// </summary>
        public int[] GetCharaConvIds(int charaIndex) {
            if (!_loadOK) { return null; }
            if (charaIndex < 0 || charaIndex >= _convIdsArray.Length) { return null; }
            return _convIdsArray[charaIndex];
        }

        /// <summary>
        /// Linear search where the first match wins; rows skipped during loading keep ID 0 and can
        /// match a search for 0.
        /// </summary>
        public int GetCharaIndex(int charaID) {
            if (!_loadOK) { return -1; }
            for (int i = 0; i < _charaIds.Length; ++i) {
                if (_charaIds[i] == charaID) { return i; }
            }
            return -1;
        }

        public int GetSrcIndex(int srcID) {
            if (!_loadOK) { return -1; }
            for (int i = 0; i < _srcIds.Length; ++i) {
                if (_srcIds[i] == srcID) { return i; }
            }
            return -1;
        }

        public bool GetCheekFlag(int charaIndex) {
            if (!_loadOK) { return false; }
            if (charaIndex < 0 || charaIndex >= _cheekFlags.Length) { return false; }
            return _cheekFlags[charaIndex];
        }

        void LoadCharaFaceConvCSV(ArrayList records) {
            if (records == null || records.Count <= 1) { return; }

            int cheekFlagIndex = -1;
            int startIndex = 2;

            ArrayList idHeaderRow = (ArrayList)records[0];
            if (idHeaderRow.Count <= 1) { return; }

            // A header cell that parses to -1 marks the cheek flag column, and only the first such
            // cell counts.
            for (int i = 0; i < idHeaderRow.Count; ++i) {
                string idHeaderValue = (string)idHeaderRow[i];
                int idHeaderValueInt = 0;
                if (int.TryParse(idHeaderValue, out idHeaderValueInt)) {
                    if (idHeaderValueInt == -1) {
                        cheekFlagIndex = i;
                        break;
                    }
                }
            }

            // Conversion columns start after column 0 and after the cheek column when it exists.
            // For example, header [x, -1, 101, 102, 103] gives startIndex 2 and convNum 3, while
            // [x, 101, 102] gives startIndex 1 and convNum 2.
            if (cheekFlagIndex < 0) {
                startIndex -= 1;
            }

            int convNum = Mathf.Max(idHeaderRow.Count - startIndex, 0);
            if (convNum == 0) { return; }

            // Rows 0 and 1 are headers, so three records yield one character.
            int charaNum = Mathf.Max(records.Count - 2, 0);
            if (charaNum == 0) { return; } 

            _srcIds = new int[convNum];
            _defaultIds = new int[convNum];
            _convIdsArray = new int[charaNum][];
            _charaIds = new int[charaNum];
            _cheekFlags = new bool[charaNum];

            ArrayList idDefaultRow = (ArrayList)records[1];
            int srcId;
            int defaultId;
            for (int i = 0; i < convNum; ++i) {
                int idIndex = i + startIndex;

                string idHeaderValue = (string)idHeaderRow[idIndex];
                string idDefaultValue = (string)idDefaultRow[idIndex];
                // If either cell is not an integer, both entries become 0, which keeps the source
                // and default arrays aligned by column.
                if (int.TryParse(idHeaderValue, out srcId) && int.TryParse(idDefaultValue, out defaultId)) {
                    _srcIds[i] = srcId;
                    _defaultIds[i] = defaultId;
                } else {
                    _srcIds[i] = 0;
                    _defaultIds[i] = 0;
                }
            }

            for (int i = 0; i < charaNum; ++i) {
                int index = 2 + i;
                ArrayList rowData = (ArrayList)records[index];
                int charaId = 0;
                string charaIdStr = (string)rowData[0];
                if (!int.TryParse(charaIdStr, out charaId)) { continue; }
                _charaIds[i] = charaId;
                _convIdsArray[i] = new int[convNum];
                for (int j = 0; j < convNum; ++j) {
                    // Non-numeric or empty cells fall back to the column's default ID, so a
                    // character row only needs values where it differs.
                    if (!int.TryParse((string)rowData[j + startIndex], out _convIdsArray[i][j])) {
                        _convIdsArray[i][j] = _defaultIds[j];
                    }
                }

                if (cheekFlagIndex >= 0) {
                    string valueStr = (string)rowData[cheekFlagIndex];
                    int valueInt = 0;
                    if (int.TryParse(valueStr, out valueInt)) {
                        // Any non-zero integer sets the flag; a non-numeric cell or a missing
                        // cheek column leaves it false.
                        _cheekFlags[i] = !(valueInt == 0);
                    } else {
                        _cheekFlags[i] = false;
                    }
                }
            }

            _loadOK = true;
        }
    }
}
