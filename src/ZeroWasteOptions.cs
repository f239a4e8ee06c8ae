/*
 * An answer button filled from question data: clicking a right option tells the question manager
 * to move on, while a wrong one adds to the wrong-answer count when a nickname holder exists and
 * posts the option's wrong-answer info.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ZeroWasteOptions : MonoBehaviour
{
    private Button myButton;
    
    [SerializeField] private TextMeshProUGUI myQuestionText;
    
    [SerializeField] private Image myImage;
    
    private QuestISO WrongAnswer;
    
    public bool isTrue { get; private set; }
    
    void Start()
    {
        myButton = GetComponent<Button>();
        
        myButton.onClick.AddListener(AmITrue);
    }

    public void Initialize(ZeroWasteQuestionData data)
    {
        myQuestionText.text = data.Question.GetLocalizedString();
        myImage.sprite = data.Image;
        isTrue = data.isTrue;
        WrongAnswer = data.WrongAnswer;
    }

    /// <summary>
    /// A wrong option stays clickable, so each repeated wrong click counts again.
    /// </summary>
    public void AmITrue()
    {
        if (isTrue)
        {
            ZeroWasteQuestioManager.Instance.CheckQuestion();
        }
        else
        {
            if (NickNameHolder.Instance != null)
            {
                NickNameHolder.Instance.IncraseTotalWrongCount(1);
            }
            
            QuestManager.Instance.AddInfo(WrongAnswer);
            
            
            
        }
    }
}
