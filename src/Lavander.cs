/*
 * Makes this flower ask the hive controller for a bee at a random interval of 15 to 20 seconds.
 * The interval is picked again each time the flower is enabled, and requests repeat for as long as
 * the coroutine runs.
 */
using System.Collections;
using UnityEngine;

public class Lavander : MonoBehaviour
{
    [SerializeField] private float RequestTime = 5;
    private void OnEnable()
    {
        RequestTime = Random.Range(15f, 20f);
        StartCoroutine(RequestCorutine());
    }

    private void Request()
    {
        BeeHiveController.Instance.RequestFlower(transform);
    }

    private IEnumerator RequestCorutine()
    {
        float timer = 0f;
        while(true)
        {
            timer+= Time.deltaTime;
            if(timer >= RequestTime) 
            {
                Request();
                timer = 0f;
            }
            yield return null;
        }
    }

}
