/*
 * White at alpha 0 and alpha 1, shared as read-only colors.
 */
using UnityEngine;

public static class MyColors
{
    public static readonly Color zeroAlpha = new Color(1, 1, 1, 0);
    public static readonly Color oneAlpha = new Color(1, 1, 1, 1);
}
