/*
 * Interface to load an atlas page's texture from a path and to unload a texture object.
 */
using System;

namespace Spine {
public interface TextureLoader {
	void Load (AtlasPage page, String path);

	void Unload (Object texture);
}
}
