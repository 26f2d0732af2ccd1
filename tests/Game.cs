// Shared start for the tests: a fresh scene "Main" (or "Test") built by the example, with its own
// PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static void Open(string scene = "Main", string name = "Tester")
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "tankers-test-" + Guid.NewGuid() + ".json");
        Engine.networkOff = false;
        StoreManager.totalCoins = 0;
        Host.Release();
        if (name != null) PlayerPrefs.SetString(GameEnums.ProfileName, name);
        Host.Start(scene);
    }
}
