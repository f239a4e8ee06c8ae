/*
 * Shows one object of a list at a time: SetUp activates the current one, and SwitchNext hides it
 * and activates the next, wrapping back to the first after the last.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectControllerZeroWaste : MonoBehaviour
{
    [SerializeField] private GameObject[] MyObjects;
    
    private int CurrentObjectIndex;
    
    [SerializeField] private UnityEvent OnAction;
    
    public void SetUp()
    {
        MyObjects[CurrentObjectIndex].SetActive(true);
    }

    public void SwitchNext()
    {
        MyObjects[CurrentObjectIndex].SetActive(false);
        CurrentObjectIndex = (CurrentObjectIndex + 1) % MyObjects.Length;
        MyObjects[CurrentObjectIndex].SetActive(true);
    }
}
