/*
 * Fills a water mesh by stretching its Y scale each time Interact runs, then gives a one-time
 * score once the bowl is full and the linked RotatorTab reports closed. The tab state arrives
 * through OnTabStateChanged, which is subscribed on enable and removed on disable. Fruits entering
 * the trigger are marked washed once some water is present. Fruits leaving it, like the scoring
 * step, ask WaterLeakController whether the whole mission is finished.
 */
using UnityEngine;
using UnityEngine.Localization;

public class Bowl : MonoBehaviour, IInteractable
{
    [Header("Water Settings")]
    [SerializeField] float waterFillSpeed = 0.1f;
    [SerializeField] float waterLevel = 2.5f;

    /// <summary>
    /// Doubles as the Y scale of WaterObject: it grows from its serialized start toward waterLevel
    /// and is clamped there.
    /// </summary>
    [SerializeField] float currentWaterLevel;
    [SerializeField] GameObject WaterObject;
    public bool IFileedWithWater;

    public bool CanInteract => true;

    [Header("Score Settings")]
    public int ScoreAmount = 10;
    public Camera CurrentCamera;

    public RotatorTab rotatorTab;
    /// <summary>
    /// Starts false, so no score is given until the tab has raised at least one closed event.
    /// </summary>
    bool isTabClosed;
    public bool OneTimeScore;
    [Header("Test")]
    public bool StartFill;

    [SerializeField] WaterLeakController waterLeakController;


    [Header("Localization")]
    public string interactText = "Taşımak için sol cliğe bas.";
    public LocalizedString localizedInteractText;

    private void OnEnable()
    {
        if(rotatorTab != null)
        {
            rotatorTab.OnTabStateChanged += HandleTabStateChanged ;
        }
        interactText = localizedInteractText.GetLocalizedString();
        CurrentCamera = Camera.main;
    }

    /// <summary>
    /// The event argument is true when the tab has finished opening, so closed is its negation.
    /// </summary>
    private void HandleTabStateChanged(object sender, bool e)
    {
         isTabClosed = !e;
    }
    private void OnDisable()
    {
        if (rotatorTab != null)
        {
            rotatorTab.OnTabStateChanged -= HandleTabStateChanged;
        }
    }
    private void Update()
    {
        if (IFileedWithWater)
        {
            if(isTabClosed == true)
            {
                // OneTimeScore lets this block run only once. It also stops player clicks on the
                // tab, then runs the mission check, which needs OneTimeScore to already be true.
                if(OneTimeScore == false)
                {
                    FloatingScoreManager.Instance.SpawnScoreEffect(this.transform.position, ScoreAmount, CurrentCamera);
                    OneTimeScore = true;
                    rotatorTab.SetInteractMode(false);

                    waterLeakController.ControllIsMissionDone();
                }
               
               
            }
        }
      
    }

    public string GetInteractionText()
    {
        return interactText;
    }
    public void Interact()
    {
        UIController.Instance.ShowMessage(interactText);

        if (!IFileedWithWater && !IFileedWithWater)
        {
            // Each call adds a frame-scaled amount, so filling needs calls every frame; with the
            // defaults 0.1 and 2.5, a full bowl takes 25 seconds of continuous calls.
            currentWaterLevel += waterFillSpeed * Time.deltaTime;
            WaterObject.transform.localScale = new Vector3(WaterObject.transform.localScale.x, currentWaterLevel, WaterObject.transform.localScale.z);
            if (currentWaterLevel >= waterLevel)
            {
                WaterObject.transform.localScale = new Vector3(WaterObject.transform.localScale.x, waterLevel, WaterObject.transform.localScale.z);
                currentWaterLevel = waterLevel;
                IFileedWithWater = true;
            }
           
        }      
    }

    public void InteractAction(GameObject player)
    {


    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MiniGame"))
        {
            if (other.gameObject.TryGetComponent<FruitInteractable>(out FruitInteractable fruit))
            {
                // With the default fill speed, 0.07 is reached after 0.7 seconds of filling.
                if(currentWaterLevel >= 0.07f)
                    fruit.SetWashedMode();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("MiniGame"))
        {
            if (other.gameObject.TryGetComponent<FruitInteractable>(out FruitInteractable fruit))
            {
                if (currentWaterLevel >= 0.07f)
                {
                    waterLeakController.ControllIsMissionDone();
                }
            }
        }
    }

    public void OnInteractExit()
    {
     
    }
}
