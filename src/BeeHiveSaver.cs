/*
 * Saves which build each table holds and restores it next session, using PlayerPrefs under a fixed
 * key. The IDs are stored as a bracketed comma list in table order, written when the component is
 * disabled and read back one frame after start.
 */
using UnityEngine;

public class BeeHiveSaver : MonoBehaviour
{
    private string saveKey = "BeeHiveKeyData";
    private string saveValueJson = "";

    private TableInteractable[] tables;

    private System.Collections.IEnumerator Start()
    {
        tables = FindObjectsByType<TableInteractable>(FindObjectsSortMode.None);
        // Restores a frame later, once the hive controller has found its tables, so restored
        // daisies are counted.
        yield return null;
        SetBeeHiveData();
    }

    // Runs when the scene is left or the game quits, so the last selections are kept.
    private void OnDisable()
    {
        SaveBeeHiveData();
    }

    private void SaveBeeHiveData()
    {
        // Each slot holds the ID of the table at the same index in tables, so hive, empty, daisy
        // gives [0,-1,2].
        int[] selectedIds = new int[tables.Length];

        foreach (var table in tables)
        {
            int id = table.SelectedID;

            selectedIds[System.Array.IndexOf(tables, table)] = id;
        }
        string json = IntArrayToJson(selectedIds);
        PlayerPrefs.SetString(saveKey, json);
        PlayerPrefs.Save();
    }
    private string IntArrayToJson(int[] array)
    {
        if (array == null || array.Length == 0) return "[]";
        return "[" + string.Join(",", array) + "]";
    }
    /// <summary>
    /// Lenient reader of that list. Brackets are optional, empty entries are skipped, quoted
    /// numbers are unquoted and anything unparsable becomes 0, so [3,,x] yields {3,0}.
    /// </summary>
    private int[] JsonToIntArray(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return new int[0];

        json = json.Trim();
        if (json.StartsWith("[") && json.EndsWith("]") && json.Length >= 2)
        {
          
            json = json.Substring(1, json.Length - 2);
        }

        if (string.IsNullOrWhiteSpace(json))
            return new int[0];

        string[] parts = json.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        int[] result = new int[parts.Length];

        for (int i = 0; i < parts.Length; i++)
        {
            string p = parts[i].Trim();
            if (p.Length >= 2 && p.StartsWith("\"") && p.EndsWith("\""))
            {
                p = p.Substring(1, p.Length - 2).Trim();
            }
            if (!int.TryParse(p, out int val))
            {
                val =0; 
            }
            result[i] = val;
        }

        return result;
    }

    private void SetBeeHiveData()
    {
        if (PlayerPrefs.HasKey(saveKey))
        {
            saveValueJson = PlayerPrefs.GetString(saveKey);

            int[] array = JsonToIntArray(saveValueJson);

            foreach (var table in tables)
            {
                // Restores each table through SetSelectedGameObject, so daisy tables add to the
                // controller's count as they come back.
                table.SetSelectedGameObject(array[System.Array.IndexOf(tables, table)]);
            }
        }
    }

    /// <summary>
    /// Editor context menu entry that removes the saved selections, so the next start restores
    /// nothing.
    /// </summary>
    [ContextMenu("Reset Data")]
    private void ResetData()
    {
        PlayerPrefs.DeleteKey(saveKey);
        PlayerPrefs.Save();
    }

}
