// Stand-in for the billing (in-app purchase) service: everything is unpaid until a test itself calls MarkBought.
using System;
using System.Collections.Generic;

public static class Store
{
    public const string Contents = "contents";
    public const string Levels = "levels";

    private static readonly HashSet<string> s_bought = new HashSet<string>();

    public static event Action<string> Bought;

    public static bool IsBought(string product) => s_bought.Contains(product);

    internal static void Forget() { s_bought.Clear(); }

    public static void MarkBought(string product)
    {
        s_bought.Add(product);
        Bought?.Invoke(product);
    }
}
