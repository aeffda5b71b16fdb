// Stand-in for CRIWARE's CriWareInitializer: keeps the sound settings; there is no sound library to start.
using UnityEngine;

public class CriWareInitializer : MonoBehaviour
{
    public CriAtomConfig atomConfig = new CriAtomConfig();

    public void Initialize()
    {
    }
}

public class CriAtomConfig
{
    public int androidBufferingTime = 0;
    public int androidStartBufferingTime = 0;
}
