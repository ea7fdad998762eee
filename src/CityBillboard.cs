using System;

/// <summary>
/// The town's name on its billboard.
/// </summary>
public static class CityBillboard
{
    public static event Action<string> OnNameLoad;

    public static void SetName(string _name)
    {
        OnNameLoad?.Invoke(_name);
    }
}
