/*
 * A build slot the player can use once the mission has started. Hovering lights it green when
 * empty and red when built; using it either opens the build menu, whose choice returns through
 * SetSelectedGameObject, or removes what was built. SelectedID records the build kind and is read
 * by the hive controller and the saver, and daisy builds raise or lower the controller's daisy
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

public class TableInteractable : MonoBehaviour, IInteractable
{
    //SelectedID -1 = Default(Nothing)
    //SelectedID 0 = Hive
    //SelectedID 1 = flower
    //SelectedID 2 = Daisy

    [SerializeField] private string interactionText = "Sit Down";
    bool IsBuilded = false;
    private bool IsMissionStarted = false;
    public int SelectedID = -1;

    [SerializeField] private List<OpenAbleGameObject> openAbleGameObjects;

   
    public bool CanInteract => true;

    [SerializeField] private LocalizedString LocalizedString;
    [SerializeField] private LocalizedString DestroyString;

    [SerializeField] private Light MyInteractionLight;
    [SerializeField] private float lightFadeDuration = 0.1f;
    [SerializeField] private Material highlightMaterial;
    private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

    private Coroutine lightAnimCoroutine;

    private string destroyText;  
    GameObject Builded;
    
    private void Start()
    {
        // Subscribing in Start relies on the controller's Awake having set Instance. Until the
        // mission starts, InteractAction does nothing.
        BeeHiveController.Instance.OnMissionStart += MissionStart;
    }
    private void OnEnable()
    {
        if (LocalizedString!=null)
        {
            interactionText = LocalizedString.GetLocalizedString();
        }
        destroyText =DestroyString.GetLocalizedString();
    }
    private void MissionStart()
    {
        IsMissionStarted = true;
    }
    public string GetInteractionText()
    {
        return interactionText;
    }

    public void Interact()
    {
        // Only the first call while the light is off starts a fade, so repeated calls do not
        // restart it.
        if (!MyInteractionLight.gameObject.activeInHierarchy)
        {
            Color color = IsBuilded ? Color.red : Color.green;
            MyInteractionLight.color = color;
            highlightMaterial.SetColor(EmissionColor, color);
            MyInteractionLight.intensity = 0f;
            MyInteractionLight.gameObject.SetActive(true);

            if (lightAnimCoroutine != null)
                StopCoroutine(lightAnimCoroutine);

            lightAnimCoroutine = StartCoroutine(LightFadeIn());
        }
    }

    public void OnInteractExit()
    {
        if (MyInteractionLight.gameObject.activeInHierarchy)
        {
            if (lightAnimCoroutine != null)
                StopCoroutine(lightAnimCoroutine);

            MyInteractionLight.intensity = 0f;
            MyInteractionLight.gameObject.SetActive(false);
        }
    }


    public void InteractAction(GameObject player)
    {
        // The two checks cannot both run in one call, because the build is chosen later in the
        // menu and IsBuilded is still unchanged after this branch.
        if (!IsBuilded && IsMissionStarted)
        {
            UIController.Instance.ShowMessage(interactionText);
            GardenSelectionController.Instance.SetYourself(this);
        }
        if(IsBuilded && IsMissionStarted)
        {
            UIController.Instance.ShowMessage(destroyText);
            DestroyBuildedObject();
        }
        // Recolored after a possible removal, so a table that was just cleared turns green.
        Color color = IsBuilded ? Color.red : Color.green;
        highlightMaterial.SetColor(EmissionColor, color);
    }

    /// <summary>
    /// Spawns every entry whose id matches under its SpawnPos at zero local pose, and Builded keeps
    /// the last one spawned. An ID with no matching entry, such as -1 from a save, sets SelectedID
    /// but builds nothing.
    /// </summary>
    public void SetSelectedGameObject(int id)
    {
        SelectedID = id;
        foreach (OpenAbleGameObject obj in openAbleGameObjects)
        {
            if (obj.id == id)
            {
                Builded = Instantiate(obj.gameObject, obj.SpawnPos);
                Builded.transform.localPosition = Vector3.zero;
                Builded.transform.localRotation = Quaternion.Euler(Vector3.zero);
                IsBuilded = true;
            }
        }
        // The daisy count is raised after spawning, and AddDaisy runs the controller's build check
        // at once.
        if (id == 2)
        {
            BeeHiveController.Instance.AddDaisy();
        }
    }

    public void DestroyBuildedObject()
    {
        Destroy(Builded);
        IsBuilded = false;
        // SelectedID is reset before RemoveDaisy, so the build check it runs sees this table empty
        // and does not destroy the same table again.
        int removedID = SelectedID;
        SelectedID = -1;
        if (removedID == 2)
        {
            BeeHiveController.Instance.RemoveDaisy();
        }
    }

    /// <summary>
    /// Ramps intensity from its start value to 1 over lightFadeDuration; at 0.1 seconds and 60 fps
    /// that takes about six frames. It then sets exactly 1 and clears the handle.
    /// </summary>
    private IEnumerator LightFadeIn()
    {
        float timer = 0f;
        float startIntensity = MyInteractionLight.intensity;

        while (timer < lightFadeDuration)
        {
            timer += Time.deltaTime;
            MyInteractionLight.intensity = Mathf.Lerp(startIntensity, 1f, timer / lightFadeDuration);
            yield return null;
        }

        MyInteractionLight.intensity = 1f;
        lightAnimCoroutine = null;
    }
}

/// <summary>
/// Inspector entry that ties a build ID to the object spawned for it and the point it is parented
/// to.
/// </summary>
[System.Serializable]

public class OpenAbleGameObject
{
    public int id;
    public GameObject gameObject;
    public Transform SpawnPos;
}
