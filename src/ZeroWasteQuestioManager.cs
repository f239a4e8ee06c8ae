/*
 * Runs a quiz of question sets, filling each option button from the set's question at the same
 * index. A right answer advances to the next set and switches the shown object. After the last set
 * it ends the mission: the door fades again, the quest moves to info, the cursor locks, further
 * answers are ignored, the finish time is set and the end score is shown.
 */
using System.Collections.Generic;
using Invector.vCharacterController;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Rendering;
using UnityEngine.UI;

[System.Serializable]
public class DataHolderQuestion
{
    public string Area;
    public ZeroWasteQuestionData[] Questions;
}

[System.Serializable]
public class ZeroWasteQuestionData
{
    public QuestISO WrongAnswer;
    [Header("Question")] 
    public LocalizedString Question;
    public Sprite Image;
    public bool isTrue;
}

public class ZeroWasteQuestioManager : MonoBehaviour
{
    public static ZeroWasteQuestioManager Instance;
    
    public EndGameScoreShower shower;
    
    [SerializeField] private ZeroWasteOptions[] myOptions;

    /// <summary>
    /// Each set needs at least as many questions as there are option buttons, since ShowQuestion
    /// indexes both with the same i.
    /// </summary>
    public List<DataHolderQuestion> QuestionDatas;

    [SerializeField] private ObjectControllerZeroWaste objectControllerZeroWaste;
    [SerializeField] private HomeDoorInteraction homeDoorInteraction;
    
    [SerializeField] private HomeDoorInteraction secondHomeDoorInteraction;
    
    private int currentQuestionIndex;
    
    [SerializeField] private QuestISO myQuest;

    private bool CanInteract = true;
    
    public void StartGame()
    {
        currentQuestionIndex = 0;
        ShowQuestion();
    }

    void Awake()
    {
        Instance = this;
    }

    private void ShowQuestion()
    {
        if (currentQuestionIndex < QuestionDatas.Count)
        {
            var questionData = QuestionDatas[currentQuestionIndex];

            
            for (int i = 0; i < myOptions.Length; i++)
            {
                myOptions[i].Initialize(questionData.Questions[i]);
            }
        }
        else
        {
            Debug.Log("All questions completed!");
        }
    }

    public void CheckQuestion()
    {
        if (!CanInteract) return;
        
        // With three sets, right answers move the index from 0 to 1 and from 1 to 2, each showing
        // a new set; the third moves it to 3 and ends the quiz.
        currentQuestionIndex++;
        if (currentQuestionIndex < QuestionDatas.Count)
        {
            ShowQuestion();
            objectControllerZeroWaste.SwitchNext();
        }
        else
        {
            secondHomeDoorInteraction.IsMissionActive = false;
            
            StartCoroutine(homeDoorInteraction.FadeInOut(1));
            
            QuestManager.Instance.AddInfo(myQuest);
            
            QuestManager.Instance.RemoveQuest(myQuest);
            
            Cursor.lockState = CursorLockMode.Locked;
            // CanInteract stays false from here on, so further right answers are ignored;
            // StartGame does not set it back.
            CanInteract = false;

            NickNameHolder nameHolder = NickNameHolder.Instance;
            ScoreShowManager scoreShowManager = ScoreShowManager.Instance;

            if (nameHolder != null)
            {
                nameHolder.SetTotalFinishTime();
            }

            if (scoreShowManager != null)
            {
                shower.ShowScore(scoreShowManager, nameHolder);
            }
        }
    }
}
