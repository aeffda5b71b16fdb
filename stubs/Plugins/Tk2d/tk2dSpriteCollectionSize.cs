// Stand-in for 2D Toolkit's tk2dSpriteCollectionSize: the tk2d camera's size, one pixel a unit.
public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize ForTk2dCamera()
    {
        return new tk2dSpriteCollectionSize();
    }
}
