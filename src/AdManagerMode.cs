/*
 * Ad kind bit flags, four bits apart, combinable with bitwise OR.
 */
using UnityEngine;

public static class AdManagerMode {
    public const int Banner		= 1 << 0;
    public const int Interstitial	= 1 << 4;
	public const int Video		= 1 << 8;
}
