// Stand-in for CRIWARE's CriAtomEx: only the cue information record.
public static class CriAtomEx
{
    public struct CueInfo
    {
    }
}
