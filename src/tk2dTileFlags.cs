/*
 * Tile flip and rotation bits, all in the top byte, combinable as flags.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
	None = 0x00000000,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000,
}
