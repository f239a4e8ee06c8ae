using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SchoolEnter and SchoolExit set the same four lists to opposite states, so each call fully undoes
/// the other.
/// </summary>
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
        foreach (var i in SchoolInside)
        {  
            i.SetActive(true);
        }
        foreach (var i in SchoolOutside)
        {
            i.SetActive(false);
        }
        
        // Hiding the enter triggers and showing the exit ones leaves only the way back out able to
        // fire while inside.
        foreach (var i in SchoolEnterObjects)
        {
            i.SetActive(false);
        }
        foreach (var i in SchoolExitObjects)
        {
            i.SetActive(true);
        }
    }

    public void SchoolExit()
    {
        foreach (var i in SchoolInside)
        {  
            i.SetActive(false);
        }
        foreach (var i in SchoolOutside)
        {
            i.SetActive(true);
        }
        
        foreach (var i in SchoolEnterObjects)
        {
            i.SetActive(true);
        }
        foreach (var i in SchoolExitObjects)
        {
            i.SetActive(false);
        }
    }
}
