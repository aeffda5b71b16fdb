// Stand-in for CRIWARE's CriAtom: keeps the cue sheets added (and removed) by name; no sound is loaded or played.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
    // The cue table of each added cue sheet, by its name.
    private static readonly Dictionary<string, CriAtomExAcb> s_cueSheets = new Dictionary<string, CriAtomExAcb>();

    // Adding a name again replaces the sheet kept under it; the files are not read.
    public static void AddCueSheet(string name, string acbFile, string awbFile)
    {
        s_cueSheets[name] = new CriAtomExAcb();
    }

    public static void RemoveCueSheet(string name)
    {
        s_cueSheets.Remove(name);
    }

    // Null when no cue sheet of that name was added.
    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        CriAtomExAcb acb;
        return s_cueSheets.TryGetValue(cueSheetName, out acb) ? acb : null;
    }
}
