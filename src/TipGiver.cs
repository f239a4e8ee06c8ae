using UnityEngine;

/// <summary>
/// Shows a tip object on a draggable part until the player first grabs or uses it; the tip does
/// not come back.
/// </summary>
public class TipGiver : MonoBehaviour, ITipGiver
{
    [SerializeField] private GameObject Tip;

    private void Start()
    {
        Tip.SetActive(true);
    }

    public void CancelTip()
    {
        Tip.SetActive(false);
    }
}
