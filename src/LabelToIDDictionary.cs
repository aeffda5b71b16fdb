/*
 * Maps the FNV hash of the header plus each letter A to Z onto 0 to 25, so "eye" plus "B" maps to
 * 1.
 */
using System.Collections.Generic;

class LabelToIDDictionary {
 
	private Dictionary<int, int> _hashToIDDictionary = new Dictionary<int, int>();
 
	public LabelToIDDictionary(string header) {

		// A null or empty header leaves the map empty, so getID always returns false.
		if (header == null) return;
		if (header.Length == 0) return;
		
		int loopCount;
		string labelStr;
		byte[] textBytes = new byte[1];
		
		for (loopCount = 0; loopCount < 26; loopCount++) {

			textBytes[0] = (byte) (65 + loopCount);
			labelStr = header + System.Text.Encoding.UTF8.GetString(textBytes);

			_hashToIDDictionary.Add(Cutt.FNVHash.Generate(labelStr), loopCount);
		}

	}
		
	public bool getID(int hash, out int id) {
		return _hashToIDDictionary.TryGetValue(hash, out id);
	}


}
