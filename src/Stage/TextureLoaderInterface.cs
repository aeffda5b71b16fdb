/*
 * Interface that returns a Texture2D for an integer ID and reports whether loading has ended.
 */
using UnityEngine;

namespace Stage 
{
	public interface TextureLoaderInterface
	{
		Texture2D GetTexture(int id);

		bool IsLoadEnd();
	}
}
