using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SplashController : MonoBehaviour
{
    [Header("Atanacak UI Image (tam ekran siyah)")]
    public Image blackImage;
    [Header("Kapatma/Açma Süresi (saniye)")]
    public float fadeDuration = 1f;
    [Header("İlk kapanmadan sonraki bekleme süresi")]
    public float waitBeforeReload = 3f;

    [Space]
    public GameObject IntroScreen;
    /// <summary>
    /// Runs on every enable, so reactivating the object replays the whole sequence from full black.
    /// </summary>
    void OnEnable()
    {
        // Ekranı tam siyah olarak başlatıyoruz
        blackImage.canvasRenderer.SetAlpha(1f);
        // Ardışık rutini başlat
        StartCoroutine(RunSplashSequence());
    }

    /// <summary>
    /// Order is reveal, wait, cover, hide the intro while black, wait, reveal again, so the intro
    /// swap is never seen.
    /// </summary>
    private IEnumerator RunSplashSequence()
    {
        FadeOut();
        // Fade-out tamamlanması için bekle
        yield return new WaitForSeconds(fadeDuration);

        // Hafif bekleme süresi (gerekirse ek)
        yield return new WaitForSeconds(waitBeforeReload);

        FadeIn();
        //Açıldıktan sonra fade-in tamamlanması için bekle
        yield return new WaitForSeconds(fadeDuration);

        IntroScreen.SetActive(false);

        //yeni açılanlardan sonra belliş bir süre bekle
        yield return new WaitForSeconds(waitBeforeReload);
        // Fade-out başlat
        FadeOut();

        // Fade-out tamamlanması için bekle
        yield return new WaitForSeconds(fadeDuration);

        // The transparent image would still block clicks until raycasts are turned off.
        blackImage.raycastTarget = false;
    }

    public void FadeIn()
    {
        // CrossFadeAlpha works on the canvas renderer alpha, which is why Awake sets that alpha
        // and not the Image colour.
        blackImage.CrossFadeAlpha(1f, fadeDuration, false);
    }

    public void FadeOut()
    {
        blackImage.CrossFadeAlpha(0f, fadeDuration, false);
    }
}
