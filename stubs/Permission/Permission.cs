// Stand-in for the Android storage permission helper: asking grants at once and prints it.
using System;

public class Permission
{
    private static Permission instance;

    public static Permission Instance
    {
        get { return instance ?? (instance = new Permission()); }
    }

    public void AskWritePermission()
    {
        Console.WriteLine("permission: write storage granted");
    }
}
