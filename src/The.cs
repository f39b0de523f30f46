/*
 * Global static access points for services, the next and current level and game logic. The project
 * config is loaded from the ProjectConfig resource prefab on first access and cached.
 */
using Dialogs;
using Match3;
using UnityEngine;

public static class The
{
    public static IntegrationService IntegrationService;
    public static IPaymentService paymentService;

    public static LevelConfig NextLevel;

    public static LevelConfig Level;

    private static ProjectConfig config;

    public static ProjectConfig Config
    {
        get
        {
            if (config == null)
            {
                config = (Resources.Load("ProjectConfig") as GameObject).GetComponent<ProjectConfig>();
            }

            return config;
        }
    }

    public static GameLogic gameLogic;
}
