/*
 * Clicking the attached Button records the level type chosen in the Inspector in the shared
 * holder, then asks the main menu controller to start the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevelTypeSender : MonoBehaviour
{
    private Button myButton;

    [SerializeField] private LevelType levelType;

    void Start()
    {
        myButton = GetComponent<Button>();
        if (myButton != null)
        {
            myButton.onClick.AddListener(OnButtonClick);
        }
    }

    void OnButtonClick()
    {
        LevelCommunitionHolder.Instance.SetLevelType(levelType);
        MainMenuButtonController.Instance.LevelStart();
    }
}
