using UnityEngine;

/// <summary>
/// Shared values of the pop-up animations; the one wait is reused by every step.
/// </summary>
public static class PV
{
    public static readonly Vector3 VECTOR_0 = Vector3.zero;
    public static readonly Vector3 VECTOR_1 = Vector3.one;
    public static readonly Vector3 VECTOR_1_P3 = new Vector3(1.3f, 1.3f, 1.3f);
    public static readonly WaitForSeconds WAIT_FOR_P2 = new WaitForSeconds(0.2f);
}
