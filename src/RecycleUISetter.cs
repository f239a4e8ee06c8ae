using UnityEngine;

/// <summary>
/// Scene singleton that passes trash amounts to the counter of their type.
/// </summary>
public class RecycleUISetter : MonoBehaviour
{
    public static RecycleUISetter Instance { get; private set; }

    [SerializeField] private RecycleUIData[] RecycleUIDatas;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The amount is added to that type's counter; a type with no entry shows nothing.
    /// </summary>
    public void SetData(TrashType trashType, int amount)
    {
        foreach (RecycleUIData data in RecycleUIDatas)
        {
            if (data.trashType == trashType)
            {
                data.SetAmount(amount);
                return;
            }
        }
    }
}
