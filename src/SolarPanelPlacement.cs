/*
 * Lowers or raises each listed panel along its local Y axis to targetY whenever this object is
 * enabled. It also offers a timed load of the next scene. A single placement coroutine moves every
 * panel each frame until all of them have arrived, then snaps them exactly. Disabling stops the
 * coroutine, and enabling again restarts it from wherever the panels are.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class SolarPanelPlacement : MonoBehaviour
{
    [Tooltip("Panellerin referansları")]
    public List<GameObject> solarPanels = new List<GameObject>(); // Panellerin referansları burada tutulur

    [SerializeField] private float speed = 0.5f; // Yerleşim hızı

    [SerializeField] private float targetY; // Hedef derinlik
    private Coroutine placementCoroutine; // Yerleşim coroutine'i

    private void OnEnable()
    {
        if (placementCoroutine != null)
        {
            StopCoroutine(placementCoroutine); // Eğer coroutine zaten çalışıyorsa, onu durdur
        }
        // Keeping the handle lets OnDisable stop this run, and lets a new enable avoid a second
        // one.
        placementCoroutine = StartCoroutine(PlaceThePanels()); // Coroutine başlat
    }

    private void OnDisable()
    {
        if (placementCoroutine != null)
        {
            StopCoroutine(placementCoroutine);
            placementCoroutine = null;
        }
    }

    IEnumerator PlaceThePanels()
    {
        if (solarPanels == null || solarPanels.Count == 0)
        {
            yield break;
        }

        bool anyMoving = true;
        while (anyMoving)
        {
            anyMoving = false;
            for (int i = 0; i < solarPanels.Count; i++)
            {
                var panel = solarPanels[i];
                if (panel == null) continue;

                Vector3 localPos = panel.transform.localPosition;
                // Speed is in units per second: at 0.5, a panel going from y 2 to 0 needs 4
                // seconds.
                float newY = Mathf.MoveTowards(localPos.y, targetY, speed * Time.deltaTime);

                // The loop repeats while any panel is still short of the target. Null entries do
                // not keep it running.
                if (!Mathf.Approximately(newY, targetY))
                {
                    anyMoving = true; // Panel hareket ediyor demek
                }

                panel.transform.localPosition = new Vector3(localPos.x, newY, localPos.z);
            }

            yield return null;
        }

        // En son tam olarak hedef seviyeye getir ve bitir
        foreach (var panel in solarPanels)
        {
            if (panel == null) continue;
            Vector3 p = panel.transform.localPosition;
            panel.transform.localPosition = new Vector3(p.x, targetY, p.z);
        }

        // Clearing the handle marks placement as finished.
        placementCoroutine = null;
    }

    public void GoNextSceneAfterDelay()
    {
        StartCoroutine(GoNextScene());
    }

    IEnumerator GoNextScene()
    {
        // Scaled time: 5 seconds of game time pass before the load.
        yield return new WaitForSeconds(5);
        SceneLoadManager.Instance.LoadScene("SchoolScene");
    }
}
