// Stand-in for CRIWARE's CriAtomCueSheet: the name and files a cue sheet was added with.
public class CriAtomCueSheet
{
    public string name;
    public string acbFile;
    public string awbFile;
    public CriAtomExAcb acb;

    public CriAtomCueSheet(string name, string acbFile, string awbFile)
    {
        this.name = name;
        this.acbFile = acbFile;
        this.awbFile = awbFile;
        acb = new CriAtomExAcb();
    }
}
