/*
 * Switches the player between third- and first-person view with the N key or through calls. It
 * starts in third person. Start caches the camera's third-person distance and the scene's ambient
 * color, so these inspector values are replaced; the first-person distance is fixed at 0. Each
 * switch toggles the glass overlay and the player models, sets the camera distance and ambient
 * light, and raises OnCheckboxClicked with true for third person. CameraLightInteraction listens
 * to that event.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class TPS_FPS_Changer : MonoBehaviour
{
    [SerializeField] GameObject GlassEffect;
    [SerializeField] GameObject BoyPlayerModel;
    [SerializeField] GameObject[] GirlPlayerModel;

    bool isInTpsMode = true; // Başlangıçta TPS modunda olduğumuzu düşünelim.

    [SerializeField] vThirdPersonCamera CameraController;
    [SerializeField] float Tps_BaseDistance;
    [SerializeField] float Fps_BaseDistance;
    [SerializeField] Color FPS_AmbiantColor;
    [SerializeField] Color TPS_AmbiantColor;
    /// <summary>
    /// The argument is true for third person and false for first person.
    /// </summary>
    public event Action<bool> OnCheckboxClicked;

    void Start()
    {
        Tps_BaseDistance = CameraController.defaultDistance;
        Fps_BaseDistance = 0;
        TPS_AmbiantColor = RenderSettings.ambientLight;
    }

    void Update()
    {
        // Eğer N tuşuna basılırsa:
        if (Input.GetKeyDown(KeyCode.N))
        {
            // Önce mod değiştir (TPS <-> FPS)
            ChangeAngle();
        }
    }

    // TPS / FPS değiştiren fonksiyon
    public void ChangeAngle()
    {
        // Bir kere "isInTpsMode" bool'unu tersine çeviriyoruz 
        isInTpsMode = !isInTpsMode;

        // Mod'a göre sahneyi güncelle
        if (isInTpsMode)
        {
            ChangeToTPS();
        }
        else
        {
            ChangeToFps();
        }
    }

    private void ChangeToFps()
    {
        GlassEffect.SetActive(true);
        SetModel(false);

        CameraController.defaultDistance = Fps_BaseDistance;
        // Listeners learn of the switch before the ambient color changes.
        OnCheckboxClicked?.Invoke(false);
        UnityEngine.RenderSettings.ambientLight = FPS_AmbiantColor;
    }

    private void ChangeToTPS()
    {
        GlassEffect.SetActive(false);
        SetModel(true);

        CameraController.defaultDistance = Tps_BaseDistance;
        OnCheckboxClicked?.Invoke(true);
        UnityEngine.RenderSettings.ambientLight = TPS_AmbiantColor;
    }

    /// <summary>
    /// Restores third person view, its mode flag, and tells the listeners.
    /// </summary>
    public void ResetSettings()
    {
        // Forces third person whatever the current mode is, so the next N press goes to first
        // person.
        isInTpsMode = true;
        OnCheckboxClicked?.Invoke(true);
        GlassEffect.SetActive(false);
        SetModel(true) ;
        UnityEngine.RenderSettings.ambientLight = TPS_AmbiantColor;
        CameraController.defaultDistance = Tps_BaseDistance;
    }

    private void SetModel(bool isactive)
    {
        BoyPlayerModel.SetActive(isactive);

        for (int i = 0; i < GirlPlayerModel.Length; i++)
        {
            // Every entry is toggled, so a null element throws.
            GirlPlayerModel[i].SetActive(isactive);
        }
    }
}
