/*
 * Maps each scene name and prefab name to the function that builds it. The builders are only
 * stored here, not run; the engine calls one when that name is loaded. Ten scenes and ten prefabs
 * are registered.
 */
using UnityEngine;

public static class Game
{
    public static void Register()
    {
        EngineHost.RegisterScene("HomePage", HomePage.Build);
        EngineHost.RegisterScene("Comic", Comic.Build);
        EngineHost.RegisterScene("Map", Map.Build);
        EngineHost.RegisterScene("ClassTime", ClassTime.Build);
        EngineHost.RegisterScene("CleanClass", CleanClass.Build);
        EngineHost.RegisterScene("LunchTime", LunchTime.Build);
        EngineHost.RegisterScene("Cabinet", Cabinet.Build);
        EngineHost.RegisterScene("ScienceClass", ScienceClass.Build);
        EngineHost.RegisterScene("SoccerTraining", SoccerTraining.Build);
        EngineHost.RegisterScene("EndComic", EndComic.Build);

        EngineHost.RegisterPrefab("Loading", LoadingPrefab.Build);
        EngineHost.RegisterPrefab("IapPopUp", IapPopUp.Build);
        EngineHost.RegisterPrefab("RateUsPopUp", RateUsPopUpPrefab.Build);
        // Pop-up entries are built through Kit.Alert with a controller type and a name. The flag
        // is true for ConfirmPopUp and BackMapAlertPop and false for ConfirmPopUpByYes.
        EngineHost.RegisterPrefab("ConfirmPopUp", () => Kit.Alert<ConfirmPopUpController>("ConfirmPopUp", true));
        EngineHost.RegisterPrefab("ConfirmPopUpByYes", () => Kit.Alert<ConfirmPopUpByYesController>("ConfirmPopUpByYes", false));
        EngineHost.RegisterPrefab("BackMapAlertPop", () => Kit.Alert<BackMapAlertPopController>("BackMapAlertPop", true));
        // The three plain characters share Kit.Character and differ only in name.
        EngineHost.RegisterPrefab("Alex", () => Kit.Character("Alex"));
        EngineHost.RegisterPrefab("amanda", () => Kit.Character("amanda"));
        EngineHost.RegisterPrefab("Smith", () => Kit.Character("Smith"));
        EngineHost.RegisterPrefab("AlexLv6", AlexLv6.Build);
    }
}
