// Stand-in for CRIWARE's CriAtomEx: only the cue information record (name and length in milliseconds).
public static class CriAtomEx
{
    public struct CueInfo
    {
        public string name;
        public long length;
    }
}
