/*
 * Combinable bit flags in bits 24 to 26, so FlipX | Rot90 is 0x05000000.
 */
using System;

using UnityEngine;

[Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000,
}
