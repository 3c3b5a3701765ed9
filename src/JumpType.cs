/// <summary>
/// The kinds of jump: long, normal, idle and dead.
/// </summary>
public enum JumpType
{
    longJump,
    normalJump,
    idleJump,
    deadJump
}
