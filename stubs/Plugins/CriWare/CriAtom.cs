// Stand-in for CRIWARE's CriAtom: keeps the cue sheets added (and removed) by name; no sound is loaded or played.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
    private static readonly Dictionary<string, CriAtomCueSheet> s_cueSheets = new Dictionary<string, CriAtomCueSheet>();

    // Adding a name again replaces the sheet kept under it.
    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
    {
        var cueSheet = new CriAtomCueSheet(name, acbFile, awbFile);
        s_cueSheets[name] = cueSheet;
        return cueSheet;
    }

    public static void RemoveCueSheet(string name)
    {
        s_cueSheets.Remove(name);
    }

    // Null when no cue sheet of that name was added.
    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        CriAtomCueSheet cueSheet;
        return s_cueSheets.TryGetValue(cueSheetName, out cueSheet) ? cueSheet.acb : null;
    }
}
