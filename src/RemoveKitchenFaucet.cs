/*
 * Runs the faucet swap. Clicking the broken faucet slides it away and replaces it with the
 * repaired one, which then slides into place. Finally it reports to a ScrewPlacementController on
 * a parent object, which ends the quest after its wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoveKitchenFaucet : MonoBehaviour
{
    [SerializeField] private GameObject RemoveableFaucet;
    [SerializeField] private Transform RemoveableMovePoint;
    [SerializeField] private Transform PlaceableMovePoint;
    [SerializeField] private GameObject RepairedFaucet;

    [SerializeField] private Animator Controller;
    private bool isClicked;

    private ScrewPlacementController missioncontroller;

    void Start()
    {
        missioncontroller = GetComponentInParent<ScrewPlacementController>();
    }
    void Update()
    {
        // Polled every frame the button is held, so a press that starts elsewhere and then moves
        // onto the faucet also counts.
        if (Input.GetMouseButton(0))
        {
            RayCast();
        }
    }

    private void RayCast()
    {
        // isClicked is never reset, so the swap runs only once per component.
        if (isClicked) return;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;
        // The ray is 100 units long and tests all layers. Only a hit on the RemoveableFaucet
        // object itself counts; a collider on one of its children does not match.
        if (Physics.Raycast(ray, out hitInfo, 100))
        {
            if (hitInfo.collider != null)
            {
                if (hitInfo.collider.gameObject == RemoveableFaucet)
                {
                    isClicked = true;
                    StartCoroutine(RemoveFaucet());
                }
            }
        }
    }

    public IEnumerator RemoveFaucet()
    {
        float elapsedTime = 0;
        float duration = 1f;
        Vector3 startingPos = RemoveableFaucet.transform.position;
        Vector3 targetPos = RemoveableMovePoint.position;
        Controller.SetTrigger("StopWaterTab");
        yield return new WaitForSeconds(0.5f);
        // The last fraction in the loop stays below 1, so the position is set exactly to the
        // target afterwards. Total timing: 0.5 s pause, 1 s move, 0.5 s pause, then a 1 s
        // placement.
        while (elapsedTime < duration)
        {
            RemoveableFaucet.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        RemoveableFaucet.transform.position = targetPos;
        RemoveableFaucet.SetActive(false);
        RepairedFaucet.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(PlaceFaucet());
    }


    private IEnumerator PlaceFaucet()
    {
        Debug.Log("Pleacing fauset");
        Vector3 startingPos = RepairedFaucet.transform.position;
        Vector3 targetPos = PlaceableMovePoint.position;
        float elapsedTime = 0;
        float duration = 1f;
        while (elapsedTime < duration)
        {
            RepairedFaucet.transform.position = Vector3.Lerp(startingPos, targetPos, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        RepairedFaucet.transform.position = targetPos;
        Controller.SetTrigger("CloseTap");
        // This starts the controller's waitTime delay before the quest closes.
        missioncontroller.QuestDone();

    }
}
