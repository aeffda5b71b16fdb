// Stand-in for CRIWARE's CriAtomExAcb: the stand-in reads no ACB file, so it knows no cues.
public class CriAtomExAcb
{
    public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
    {
        info = new CriAtomEx.CueInfo();
        return false;
    }

    public CriAtomEx.CueInfo[] GetCueInfoList()
    {
        return new CriAtomEx.CueInfo[0];
    }
}
