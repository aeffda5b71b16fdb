/*
 * Plain value pairing an integer id with an animation name.
 */
namespace Stage {
public struct RoomEffectParam
{
	public int _id;
	public string _animeName;
}

}
