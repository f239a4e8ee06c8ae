/*
 * Shows the build menu for one table at a time and freezes the third-person camera and controller
 * while it is open. SetYourself opens it for a table; SelectCard applies the chosen ID to that
 * table, closes the menu and restores control.
 */
using Invector.vCharacterController;
using UnityEngine;
using UnityEngine.Localization;

public class GardenSelectionController : MonoBehaviour
{
    public static GardenSelectionController Instance;

    [SerializeField] private GameObject SelectionArea;

    private TableInteractable table;

    [SerializeField] private vThirdPersonCamera _camera;

    [SerializeField] private vThirdPersonController _input;

    private void Awake()
    {
        Instance = this;
        if (_camera == null)
        {
            _camera = FindFirstObjectByType<vThirdPersonCamera>();
        }
        if (_input == null)
        {
            _input = FindFirstObjectByType<vThirdPersonController>();
        }

    }
    public void SetYourself(TableInteractable table)
    {
        this.table = table;
        LockPlayer();
        SelectionArea.SetActive(true);

    }
    

    public void SelectCard(int id)
    {
        if (table != null)
        {
            table.SetSelectedGameObject(id);
        }
        ClearSelection();
        
    }

    /// <summary>
    /// Does nothing when no table is held, so a second close leaves the cursor and controls alone.
    /// </summary>
    private void ClearSelection()
    {
        if (table != null)
        {
            table = null;
            SelectionArea.SetActive(false);
            UnlockPlayer();
        }

    }
 
    private void LockPlayer()
    {
        // Frees the cursor for the menu; UnlockPlayer locks it again.
        Cursor.lockState = CursorLockMode.None;
        _camera.enabled = false;
        _input.forceStop = true;
        _input.enabled = false;
    }
    private void UnlockPlayer()
    {
        Cursor.lockState = CursorLockMode.Locked;
        _camera.enabled = true;
        _input.enabled = true;
        _input.forceStop = false;
    }
  
}
