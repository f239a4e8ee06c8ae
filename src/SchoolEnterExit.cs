/*
 * Switches between an inside-school and an outside-school view by turning four Inspector-assigned
 * groups of objects on or off. SchoolEnter shows the inside objects and the exit objects, and
 * hides the outside objects and the enter objects. SchoolExit does the exact reverse, so the two
 * calls leave opposite states and can alternate any number of times.
 */
using System.Collections.Generic;
using UnityEngine;

public class SchoolEnterExit : MonoBehaviour
{
   [SerializeField] GameObject[] SchoolEnterObjects;
    [SerializeField] GameObject[] SchoolExitObjects;

    [SerializeField]
    List<GameObject> SchoolInside;
    [SerializeField] 
    List<GameObject> SchoolOutside; 
    
    public void SchoolEnter()
    {
        foreach (var insideObject in SchoolInside)
        {  
            insideObject.SetActive(true);
        }
        foreach (var outsideObject in SchoolOutside)
        {
            outsideObject.SetActive(false);
        }
        
        // After entering, only the exit objects of these two groups are shown, and SchoolExit
        // restores the enter objects.
        foreach (var enterObject in SchoolEnterObjects)
        {
            enterObject.SetActive(false);
        }
        foreach (var exitObject in SchoolExitObjects)
        {
            exitObject.SetActive(true);
        }
    }

    public void SchoolExit()
    {
        foreach (var insideObject in SchoolInside)
        {  
            insideObject.SetActive(false);
        }
        foreach (var outsideObject in SchoolOutside)
        {
            outsideObject.SetActive(true);
        }
        
        foreach (var enterObject in SchoolEnterObjects)
        {
            enterObject.SetActive(true);
        }
        foreach (var exitObject in SchoolExitObjects)
        {
            exitObject.SetActive(false);
        }
    }
}
