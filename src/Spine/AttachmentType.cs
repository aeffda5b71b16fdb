/*
 * Declares attachment kinds and blend modes as enums with lowercase member names.
 */
namespace Spine {
public enum AttachmentType {
	region, boundingbox, mesh, skinnedmesh
}

public enum BlendMode {
	normal, additive, multiply, screen
}
}
