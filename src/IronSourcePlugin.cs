using System;
using UnityEngine;

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}

/// <summary>
/// Members start at 1, so a default value of 0 names no size.
/// </summary>
public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
	  [Obsolete]TABLET_BANNER = 4, // Using this size might result in wrong banner size being provided.
    SMART_BANNER = 5
}
