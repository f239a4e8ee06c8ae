/*
 * Keeps the queue of flowers waiting for a bee, the registered hives and the mission score. A
 * request is queued and handed to the first free hive, and a hive whose bee turns idle pulls the
 * oldest waiting flower. Each dispatch adds 2 to the score; at 100, with at least three daisies,
 * the mission ends once and the next scene loads five seconds later.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BeeHiveController : MonoBehaviour
{
    public static BeeHiveController Instance;

    [SerializeField]
    private List<BeeHive> beeHives = new List<BeeHive>();
    [SerializeField]
    private List<Transform> flowerTargets = new List<Transform>();

    [SerializeField]
    private TableInteractable[] tables;
    public bool IsMissionContinous;
    public UnityEvent OnMissionEndUnity;
    public event Action OnMissionEnd;
    public event Action OnMissionStart;
    public int TotalFlowersToPollinate;

    public int DaisyesCount;

    [SerializeField]
    private QuestISO myQuest;

    [SerializeField]
    private LocalizationTitleSetter BeePolonize;
    [SerializeField]
    private LocalizationTitleSetter DaisyCount;

    private bool weHaveAnyHive=false;
    private bool weHaveAnyFlower=false;
    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        // Falls back to every table in the scene when none are assigned.
        if(tables.Length == 0)
        {
            tables = FindObjectsByType<TableInteractable>(FindObjectsSortMode.None);
        }
    }

    /// <summary>
    /// flowerTargets works as a queue, always taking the oldest request at index 0.
    /// </summary>
    public void CheckFlower(BeeHive FreeHive)
    {
        if (flowerTargets.Count>0)
        {
            FreeHive.SendBeeTo(flowerTargets[0]);
            flowerTargets.RemoveAt(0);
            PollinateFlower();
        }
    }
    public void InvokeMissionStarted()
    {
        IsMissionContinous = true;
        OnMissionStart?.Invoke();
    }

    public void RegisterHive(BeeHive hive)
    {
        if (!beeHives.Contains(hive))
            beeHives.Add(hive);
    }
    public void UnregisterHive(BeeHive hive)
    {
        if (beeHives.Contains(hive))
            beeHives.Remove(hive);
    }


    public void RequestFlower(Transform target)
    {
        // At 60 waiting flowers, further requests are dropped rather than queued.
        if(flowerTargets.Count>=60)
        {
            return;
        }
        flowerTargets.Add(target);
        SendBee();
    }

    private void SendBee()
    {
        // Hives are tried in registration order; if none is free, the flower stays queued until a
        // bee's idle event calls CheckFlower.
        foreach (var hive in beeHives)
        {
            if (hive.myBeeIsFree)
            {
                hive.SendBeeTo(flowerTargets[0]);
                flowerTargets.RemoveAt(0);
                PollinateFlower();
                return;
            }
        }
    }

    private void PollinateFlower()
    {
        // The score counts dispatches, not arrivals, so 50 sends reach 100.
        TotalFlowersToPollinate += 2;
        BeePolonize.UpdatePointerText(TotalFlowersToPollinate.ToString());
        if(TotalFlowersToPollinate>=100)
        {
            BeePolonize.SetColor(Color.green);
            if (DaisyesCount >= 3 && IsMissionContinous)
            {
                // Cleared before the events fire, so later dispatches past 100 cannot end the
                // mission again.
                IsMissionContinous=false;
                OnMissionEnd?.Invoke();
                OnMissionEndUnity?.Invoke();
                QuestManager.Instance.AddInfo(myQuest);
                QuestManager.Instance.RemoveQuest(myQuest);
                QuestGiver.Instance.GiveQuest();
             
                StartCoroutine(NextMap());
            }

        }
    }

    private IEnumerator NextMap()
    {
        yield return new WaitForSeconds(5);
        SceneLoadManager.Instance.LoadScene("Recycle Warriors");
    }
    /// <summary>
    /// Acts only once every table holds something, since any table still at -1 ends the check.
    /// Unless there is a hive, a flower and at least three daisies, every table is then cleared:
    /// hive, flower, daisy, daisy leaves 2 daisies and empties all. Clearing a daisy table calls
    /// RemoveDaisy and this check again, which stops at the now-empty table before the count is
    /// reset to 0 here.
    /// </summary>
    public void CheckBuildedObjects()
    {
        weHaveAnyHive = false;
        weHaveAnyFlower = false;
        foreach (TableInteractable table in tables)
        {
            if (table.SelectedID == -1)
            {
                return;
            }
            if(table.SelectedID == 0)
            {
                weHaveAnyHive = true;
            }
            if(table.SelectedID == 1)
            {
                weHaveAnyFlower=true;

            }
         
        }
        if(!weHaveAnyFlower || !weHaveAnyHive || DaisyesCount<3)
        {
            foreach (TableInteractable table in tables)
            {
                table.DestroyBuildedObject();
            }
            DaisyesCount = 0;
            
        }
    }
    public void AddDaisy()
    {
        DaisyesCount++;
        DaisyCount.UpdatePointerText(DaisyesCount.ToString());
        if(DaisyesCount >= 3)
        {
            DaisyCount.SetColor(Color.green);
        }
        CheckBuildedObjects();
    }
    public void RemoveDaisy()
    {
        DaisyesCount--;
        DaisyCount.UpdatePointerText(DaisyesCount.ToString());
        if (DaisyesCount < 3)
        {
            DaisyCount.SetColor(Color.white);
        }
        CheckBuildedObjects();
    }
}
