using System;

/// <summary>
/// The host's part: builds the first scene in code, drives the engine stand-in and prints what ran.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("scene: empty");
    }
}
