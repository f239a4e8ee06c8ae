/*
 * Sends an animal's information asset to the shared info canvas and opens that screen. It uses
 * references taken from the AnimalMissionController singleton shortly after the component is
 * enabled.
 */
using UnityEngine;

public class AnimalInfoSender : MonoBehaviour
{
    [SerializeField] private AnimalInfoISO animalInfoISO;
    private InfoCanvasController AnimalInfoCanvasController;
    private ScreenAnimation ScreenAnimation;
    private void OnEnable()
    {
        Invoke("GetRef",0.1f);
    }
    void GetRef()
    {
        AnimalInfoCanvasController = AnimalMissionController.instance.infoCanvasController;
        ScreenAnimation = AnimalMissionController.instance.ScreenAnimation;
    }
    /// <summary>
    /// GetRef must have run first; before that, both references are still null.
    /// </summary>
    public void SendInfo()
    {
        AnimalInfoCanvasController.RemoveLastQuest();
        AnimalInfoCanvasController.CreateInfo(animalInfoISO);
        ScreenAnimation.SetOpen();
    }

}
