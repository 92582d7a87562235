using UnityEngine;

public static class Game
{
    public static void Register()
    {
        EngineHost.RegisterScene("HomePage", HomePage.Build);
        EngineHost.RegisterScene("Comic", Comic.Build);
        EngineHost.RegisterScene("Map", Map.Build);
        EngineHost.RegisterScene("ScienceClass", ScienceClass.Build);

        EngineHost.RegisterPrefab("Loading", LoadingPrefab.Build);
        EngineHost.RegisterPrefab("IapPopUp", IapPopUp.Build);
        EngineHost.RegisterPrefab("RateUsPopUp", RateUsPopUpPrefab.Build);
        EngineHost.RegisterPrefab("ConfirmPopUp", ConfirmPopUp.Build);
        EngineHost.RegisterPrefab("ConfirmPopUpByYes", ConfirmPopUpByYes.Build);
        EngineHost.RegisterPrefab("BackMapAlertPop", BackMapAlertPop.Build);
        EngineHost.RegisterPrefab("Alex", () => Kit.Character("Alex"));
        EngineHost.RegisterPrefab("amanda", () => Kit.Character("amanda"));
        EngineHost.RegisterPrefab("Smith", () => Kit.Character("Smith"));
    }
}
