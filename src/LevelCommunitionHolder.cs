/*
 * A singleton that writes the selected level type, given as an enum or an integer, into its
 * referenced LevelCommunication asset.
 */
using UnityEngine;
using UnityEngine.Localization;

public class LevelCommunitionHolder : MonoBehaviour
{
    public static  LevelCommunitionHolder Instance { get; private set; }
    public LevelCommunication LevelDataHolder;





    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetLevelType(LevelType type)

    {
        LevelDataHolder.ActiveLevelType = type;
    }
    public void SetLevelType(int index)
    {
        // The cast does no range check, so an index with no named member is stored as it is.
        LevelDataHolder.ActiveLevelType = (LevelType) index;

    }
}
