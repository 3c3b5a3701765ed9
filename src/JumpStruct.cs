/*
 * Stores up and down jump forces as magnitudes scaled by directions.
 */
using UnityEngine;

public struct JumpStruct
{
    public Vector2 upForce, downForce;

    public JumpStruct(float up, Vector2 upDir, float down, Vector2 downDir)
    {
        upForce = up * upDir;
        downForce = down * downDir;
    }
}
