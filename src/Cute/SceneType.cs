namespace Cute
{
    /// <summary>
    /// シーンの種類
    /// The member name is the scene's name: ChangeScene parses it and BlankScene loads it.
    /// </summary>
    public enum SceneType
    {
        Title,
        Main,
        Live,
        Room,
        Story,
        SoundGapTest,
        ApiTest,
        TestMovie,
        ModelViewer,
        SoundTest,
        LiveDirectLocalAssetBundle,
        _3DLive, // guess: the code shows no number for this scene; appended
    }
}
