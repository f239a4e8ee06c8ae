/*
 * Each frame casts a ray from the main camera through the mouse position against the interactable
 * layer, and a hit IInteractable is told it is hovered or clicked.
 */
using UnityEngine;

public class JustInteractor : MonoBehaviour
{
    Camera targetCam;
    public LayerMask interactableLayer;

    void Start()
    {
        targetCam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = targetCam.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out RaycastHit hit,Mathf.Infinity, interactableLayer))
        {
            Debug.DrawRay(ray.origin, ray.direction * hit.distance, Color.green);


            if (hit.transform.TryGetComponent(out IInteractable target))
            {
                // On the frame the left button goes down, only InteractAction runs and Interact is
                // skipped for that frame.
                if (Input.GetMouseButtonDown(0))
                {
                    target.InteractAction(this.gameObject);
                }
                else 
                {
                    target.Interact();
                }


            }


        }


    }
}
