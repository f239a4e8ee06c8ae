/*
 * Picks a random set of lamps at Start, makes them over-bright and hands the set to the street
 * lamp quest. It shuffles a copy of the lamp list, takes the first brightCount entries, and
 * appends each chosen lamp to SelectedLights. That same list object is then passed to the quest
 * controller, which keeps it and removes fixed lamps from it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightSetter : MonoBehaviour
{
    public List<LightProbInteractable> lights = new List<LightProbInteractable>();

    [Header("Setup Visual")]
    [SerializeField] private int brightCount = 0;
    [SerializeField] private List<LightProbInteractable> SelectedLights;
    [SerializeField] private StreetLambQuestController questController;
    [SerializeField] private Color FixableLightColor;

    private void Start()
    {
        SetRandomBrightLights();
    }

    System.Collections.IEnumerator LazyStart()
    {
        yield return new WaitForEndOfFrame();
        SetRandomBrightLights();
    }

    public void SetRandomBrightLights()
    {
        int totalLights = lights.Count;

        // Kaç tane açık ışık olsun? 
        brightCount = Random.Range(3, totalLights+1);

        // Tüm listeyi kopyala ve shufflela
        var shuffled = new List<LightProbInteractable>(lights);
        for (int i = 0; i < shuffled.Count; i++)
        {
            // Fisher–Yates shuffle: each slot swaps with a random slot at or after it. The
            // original lights list keeps its order.
            int randomIndex = Random.Range(i, shuffled.Count);
            var temp = shuffled[i];
            shuffled[i] = shuffled[randomIndex];
            shuffled[randomIndex] = temp;
        }

        // brightCount kadar ilk elemanları seç
        for (int i = 0; i < brightCount; i++)
        {
            shuffled[i].SetFixableLight(255,FixableLightColor);
            SelectedLights.Add(shuffled[i]);
        }

        questController.Initialize(SelectedLights);
    }
}
