/*
 * Registers a player nickname in Firestore after a confirm step. Start keeps Apply disabled until
 * the Firebase dependencies resolve. Submitting a nonblank name opens the warning panel and
 * rewires Apply and Cancel. Apply writes a User_Score document keyed by the nickname with a zero
 * finish time. On success the nickname is stored, this object is hidden and the intro is shown; on
 * failure the buttons are re-enabled. Cancel clears the input and closes the panel.
 */
using Firebase;
using Firebase.Extensions;
using Firebase.Firestore;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class LoginInputListener : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField inputField;

    [Space, SerializeField]
    private GameObject IntroScene;

    [Space, SerializeField]
    private LocalizationTitleSetter titleSetter;


    [Header("Warning"), SerializeField]
    private GameObject WarningArea;

    [SerializeField]
    private TextMeshProUGUI WarningText;

    [SerializeField]
    Button ApplyButton, CancelButton;


    /// <summary>
    /// Blocks keyboard submits while the confirmation panel is open; it is cleared on success or
    /// cancel.
    /// </summary>
    bool isWarningGiven;
    private bool isFirebaseReady = false;
    void Start()
    {
        ApplyButton.interactable = false;
        InitializeFirebase();
    }

    void InitializeFirebase()
    {
        // The continuation runs on the main thread so it can touch the Apply button; on any status
        // other than Available the button stays disabled and isFirebaseReady stays false.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                isFirebaseReady = true;
                ApplyButton.interactable = true;
                Debug.Log("Firebase Hazır (Native).");
            }
            else
            {
                Debug.LogError($"Firebase başlatılamadı: {dependencyStatus}");
            }
        });
    }

    public void GetInputMobile()
    {

        if (!isFirebaseReady)
        {
            Debug.LogWarning("Firebase henüz hazır değil, lütfen bekleyin...");
            return;
        }

        // This value is captured in the Apply lambda, so the write uses this text, but success
        // later reads inputField.text again.
        string TmpNickName = inputField.text;

        if (string.IsNullOrWhiteSpace(TmpNickName))
            return;
        try
        {
            GiveWarning(TmpNickName);
            // Listeners are cleared first so repeated submits do not stack several ApplyWarning
            // calls on one click.
            ApplyButton.onClick.RemoveAllListeners();
            CancelButton.onClick.RemoveAllListeners();
            ApplyButton.onClick.AddListener(() => ApplyWarning(TmpNickName));
            CancelButton.onClick.AddListener(CancelWarning);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error:" + e.Message);
        }
    }
    public void GetInput(InputAction.CallbackContext context)
    {
        // Checking performed ignores the started and canceled phases, so one key press submits
        // once.
        if (context.performed && !isWarningGiven)
        {
            GetInputMobile();
        }
    }
    void GiveWarning(string tmpNickName)
    {
        WarningArea.SetActive(true);

        if (titleSetter != null)
            titleSetter.UpdatePointerText(tmpNickName);

        isWarningGiven = true;
    }

    void ApplyWarning(string nickName)
    {
        if (!isFirebaseReady) return;

        UserData userData = new UserData
        {
            Username = nickName,
            FinishTime = 0f,
        };
        string json = JsonUtility.ToJson(userData);

        // The nickname is the document ID, so the same nickname overwrites the same document;
        // names with slashes are not valid IDs and throw here, before the buttons are disabled.
        DocumentReference docRef = FirebaseFirestore.DefaultInstance.Collection("User_Score").Document(nickName);

        // Both buttons stay disabled while the write is in flight, which blocks duplicate submits.
        ApplyButton.interactable = false;
        CancelButton.interactable = false;


        // WrongCount takes whatever default UserData gives it, since only Username and FinishTime
        // are set above.
        var data = new Dictionary<string, object>
        {
            { "Username", userData.Username },
            { "FinishTime", userData.FinishTime },
            { "WrongCount", userData.WrongCount }
        };


        docRef.SetAsync(data).ContinueWithOnMainThread(task =>
        {
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
            {
                OnRegistrationSuccess("Native Success");

            }
            else
            {

                // A faulted task passes its exception text; a canceled one has no exception, so
                // "Canceled" is passed.
                OnRegistrationError(task.Exception?.ToString() ?? "Canceled");
            }
        });

    }



    public void OnRegistrationSuccess(string response)
    {
        Debug.Log("Registered: " + response);

        WarningArea.SetActive(false);

        if (NickNameHolder.Instance != null)
            NickNameHolder.Instance.SetNickName(inputField.text);

        isWarningGiven = false;

        gameObject.SetActive(false);
        if (IntroScene != null)
        {
            IntroScene.SetActive(true);
        }
    }
    public void OnRegistrationError(string error)
    {
        Debug.LogError("Firebase Error (Native): " + error);
        ApplyButton.interactable = true;
        CancelButton.interactable = true;
    }
    void CancelWarning()
    {
        WarningArea.SetActive(false);
        inputField.text = "";
        isWarningGiven = false;

        ApplyButton.onClick.RemoveAllListeners();
        CancelButton.onClick.RemoveAllListeners();

        // Apply is re-enabled only when Firebase is ready, matching the gate set up in Start.
        if (isFirebaseReady) ApplyButton.interactable = true;
        CancelButton.interactable = true;
    }
}
