/// <summary>
/// Layer numbers of the player, the platforms and the boundaries.
/// </summary>
public static class Layers
{
    public static int player = 8;
    public static int platform = 9;
    public static int boundary = 10;
}
