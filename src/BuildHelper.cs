using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.UI;

using UnityEngine;

public class BuildHelper : MonoBehaviour
{
    [Header("Layout")]
    public GridLayoutGroup Login_Partners;
    public GridLayoutGroup Menu_Partners;

    [Header("Scripts")]
    public OpenSelection openSelection;

    [Header("Others")]
    public GameObject[] OpenableAreas;

    public AppType TargetType;
    public BuildPlatform TargetPlatform;
    [Header("Build Datas")]
    public List<BuildChangeData> Datas = new List<BuildChangeData>();

}

[System.Serializable]
public class BuildChangeData
{
    public AppType AppType;
    public string ProductName;

    [Header("Grid Settings Log-in Panel")]
    public Vector2 Login_Partners_CellSize;
    public Vector2 Login_Partners_Spacing;

    [Header("Grid Settings Menu Panel")]
    public Vector2 Menu_Partners_CellSize;
    public Vector2 Menu_Partners_Spacing;

    [Space]
    public List<GameObject> OpenAbleObjects = new List<GameObject>();
    [Space]
    public List<GameObject> CloseAbleObjects = new List<GameObject>();

}
