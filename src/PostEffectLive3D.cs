/// <summary>
/// Image effect of the 3D live camera.
/// </summary>
public class PostEffectLive3D : MyPostEffectsBase
{
	/// <summary>
	/// The filter a player picks for music videos.
	/// </summary>
	public enum FilterType
	{
		DofBloom,
	}
}
