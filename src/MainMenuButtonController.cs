/*
 * Menu button actions kept on a singleton: restarting progress, starting the selected level's
 * scene, and quitting. Awake keeps the first instance and destroys the GameObject of any later
 * one.
 */
using UnityEngine;

public class MainMenuButtonController : MonoBehaviour
{
    public static MainMenuButtonController Instance { get; private set; }

    [SerializeField]
    private MissionResetTool reset;

    [Header("Play Button Press")]
    private string currentSceneName;
    [SerializeField]
    private string WaterSceneName;
    [SerializeField]
    private string EnergySceneName;
    [SerializeField]
    private string ColorsOfLifeSceneName;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this; // İlk oluşturulan obje singleton yapılır.
        }
        else
        {
            Destroy(gameObject); // Yeni oluşturulan objeyi sil.
        }
    }

    public void Restart()
    {
        // Clears quest flags and the saved score before loading, so the reloaded scene starts
        // fresh.
        reset.ForceRest();
        //Sahne Load
        currentSceneName = WaterSceneName;
        SceneLoadManager.Instance.LoadScene(currentSceneName);
    }

    public void LevelStart()
    {
        // The scene is chosen from the level type the shared level data holder currently reports.
        switch (LevelCommunitionHolder.Instance.LevelDataHolder.ActiveLevelType)
        {
            case LevelType.Water_Missions:
                currentSceneName = WaterSceneName;
                break;
            case LevelType.Energy_Revolution:
                currentSceneName = EnergySceneName;
                break;
            case LevelType.Colors_Of_Life:
                currentSceneName = ColorsOfLifeSceneName;
                break;
            // These level types have no scene, so nothing is loaded.
            case LevelType.Waste_Warriors:
                return;
            case LevelType.Climate_Heroes:
                return;
        }
        SceneLoadManager.Instance.LoadScene(currentSceneName);
    }
    public void ExitGame()
    {
        // Application.Quit has no effect in the Unity Editor.
        Application.Quit();
    }

}
