/*
 * Drives the Azot/Karbon balancing task for ElementMeter objects. A meter registers itself with
 * its level when the player interacts. Hold-to-repeat buttons then move one point at a time
 * between Azot and Karbon, keeping their sum at 100, and push the values back to that meter. After
 * every change CheckMission resets the meter once Karbon/Azot is between 25 and 35. It then either
 * points the path at the first unfinished meter or, when none remain, completes the quest and
 * fires OnMissionDone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RecycleUIElementSetter : MonoBehaviour
{
    [SerializeField] UnityEvent OnMissionDone;
    [SerializeField] QuestISO myQuest;
    /// <summary>
    /// Set in Awake; ElementMeter.Start uses it to add itself to elementMeters.
    /// </summary>
    public static RecycleUIElementSetter Instance;
    public List<ElementMeter> elementMeters = new List<ElementMeter>();
    /// <summary>
    /// The meter currently being edited; null until the first RegisterYourself.
    /// </summary>
    ElementMeter elementMeter;

    [SerializeField] Button IncraseAzot, DecraseAzot;

    private const float TARGET_RATIO = 30f; // Hedef oran
    /// <summary>
    /// The accepted range is 25 to 35 inclusive, measured as Karbon divided by Azot.
    /// </summary>
    private const float RATIO_TOLERANCE = 5f; // Tolerans aralığı (25-35 arası)
    [SerializeField] int AzotLevel = 0;
    [SerializeField] int KarbonLevel = 0;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {

        // Each button gets a UI_RepeatButton whose onHold calls the level method, so holding the
        // button keeps stepping.
        SetupRepeatButton(IncraseAzot,IncraseAzotLevel);
        SetupRepeatButton(DecraseAzot,DecraseAzotLevel);
        
        // Başlangıçta değerleri güncelle
        UpdateLevelText();
        UpdateButtonsInteractable();
    }
    
    /// <summary>
    /// Butona RepeatButton component'i ekler ve ayarlar
    /// </summary>
    private void SetupRepeatButton(Button button, UnityEngine.Events.UnityAction action)
    {
        if (button == null) return;
        
        // RepeatButton component'ini kontrol et veya ekle
        UI_RepeatButton repeatButton = button.gameObject.GetComponent<UI_RepeatButton>();
        // An existing UI_RepeatButton is reused rather than a second one being added.
        if (repeatButton == null)
        {
            repeatButton = button.gameObject.AddComponent<UI_RepeatButton>();
        }
        
        repeatButton.onHold.AddListener(action);

    }
    
    public void RegisterYourself(int currentAzotLevel,ElementMeter element)
    {
        AzotLevel = currentAzotLevel;
        // Karbon is derived from Azot, so the pair sums to 100 when editing starts.
        KarbonLevel = 100 - AzotLevel; // Toplam 100 olmalı
        elementMeter = element;
        IncraseAzot.gameObject.SetActive(true);
        DecraseAzot.gameObject.SetActive(true);

        UpdateLevelText();
        UpdateButtonsInteractable();


    }

   public void IncraseAzotLevel()
    {
        // This guard and the button states both cap Azot at 0..100, so Karbon stays within 0..100
        // too.
        if (AzotLevel >= 100) return; // Zaten maksimumda
        
        // Azot artırıldığında Karbon azalır
        AzotLevel++;
        KarbonLevel--;
        
        UpdateLevelText();
        UpdateButtonsInteractable();
        CheckMission();
    }
    
    public void DecraseAzotLevel()
    {
        if (AzotLevel <= 0) return; // Zaten minimumda
        
        // Azot azaltıldığında Karbon artar
        AzotLevel--;
        KarbonLevel++;
        
        UpdateLevelText();
        UpdateButtonsInteractable();
        CheckMission();
    }
    
    /// <summary>
    /// UI'daki level text'lerini günceller
    /// </summary>
    private void UpdateLevelText()
    {
        if (elementMeter != null)
        {
            elementMeter.SetValues(AzotLevel, KarbonLevel);
        }
    }
    
    /// <summary>
    /// Butonların interactable durumunu günceller
    /// </summary>
    private void UpdateButtonsInteractable()
    {
        if (IncraseAzot != null)
        {
            IncraseAzot.interactable = AzotLevel < 100;
        }
        
        if (DecraseAzot != null)
        {
            DecraseAzot.interactable = AzotLevel > 0;
        }
    }
    
    /// <summary>
    /// Mevcut Azot/Karbon oranının hedef aralıkta olup olmadığını kontrol eder
    /// </summary>
    private void CheckMission()
    {
        // Example: Azot 3 gives 97/3 ≈ 32.3, which is inside the range; Azot 4 gives 24 and Azot 2
        // gives 49, both outside, so only Azot 3 passes. Azot 0 uses 999 to avoid dividing by
        // zero.
        if (elementMeter != null)
        {
            // Oran hesaplama: Karbon / Azot (0'a bölme kontrolü ile)
            float currentRatio = AzotLevel == 0 ? 999f : (float)KarbonLevel / (float)AzotLevel;
            
            // 25-35 aralığında mı kontrol et
            if (currentRatio >= (TARGET_RATIO - RATIO_TOLERANCE) && currentRatio <= (TARGET_RATIO + RATIO_TOLERANCE))
            {
                // The buttons are hidden, and Reset sets SetNormal on the meter, which takes it
                // out of the unfinished check below.
                IncraseAzot.gameObject.SetActive(false);
                DecraseAzot.gameObject.SetActive(false);
                elementMeter.Reset();
            }
        }


        // Runs after every change, even when the current meter is not done; the path then points
        // at the first meter in list order that is still not normal, which may be the current one.
        foreach (ElementMeter element in elementMeters)
        {
            if (element.SetNormal == false)
            {
                PathController.Instance.SetNewTarget(element.transform);
                return;
            }
        }
        // Reached only when every registered meter is normal: the quest is logged as info and
        // removed, the next quest is requested and OnMissionDone is invoked.
        QuestManager.Instance.AddInfo(myQuest);
        QuestManager.Instance.RemoveQuest(myQuest);
        QuestGiver.Instance.GiveQuest();
        OnMissionDone.Invoke();



    }


    
}
