using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

public class NPCTalkController : MonoBehaviour
{
    [Header("Dialogue Settings")]
    [SerializeField] private List<LocalizedString> dialogueLines = new List<LocalizedString>();
    [SerializeField] private TextMeshProUGUI dialogueText;
    /// <summary>
    /// Seconds per character; a 20-character line takes about 1 second at 0.05.
    /// </summary>
    [SerializeField] private float typewriterSpeed = 0.05f;


    [SerializeField] private Sprite npcIcon;
    [Header("UI Elements")]
    [SerializeField] private GameObject dialoguePanel;
    [SerializeField] private GameObject continuePrompt;
    [SerializeField] private Image NPCIcon;
    [Header("Events")]
    public UnityEvent onDialogueStart;
    public UnityEvent onDialogueEnd;
    public UnityEvent onDialogueLineComplete;

    /// <summary>
    /// Index into localizedDialogues; it reaches Count when the last line is passed, which is what
    /// ends the dialogue.
    /// </summary>
    private int currentDialogueIndex = 0;
    /// <summary>
    /// True only while the typewriter coroutine is writing; it decides whether Space completes the
    /// line or advances.
    /// </summary>
    private bool isTyping = false;
    private bool dialogueActive = false;
    /// <summary>
    /// Handle of the running typewriter, so it can be stopped before a new line starts or when the
    /// line is completed early.
    /// </summary>
    private Coroutine typewriterCoroutine;
    private List<string> localizedDialogues = new List<string>();
    void Start()
    {
        InitializeDialogues();

        if (dialoguePanel != null)
            dialoguePanel.SetActive(false);

        if (continuePrompt != null)
            continuePrompt.SetActive(false);
    }

    void Update()
    {
        // Space tuşu ile devam etme
        if (dialogueActive && Input.GetKeyDown(KeyCode.Space))
        {
            HandleSpaceInput();
        }
    }

    private void InitializeDialogues()
    {
        // Clearing first keeps the two lists aligned if this runs again.
        localizedDialogues.Clear();

        foreach (LocalizedString localizedString in dialogueLines)
        {
            string localizedText = localizedString.GetLocalizedString();
            localizedDialogues.Add(localizedText);
        }
    }

    [ContextMenu("StartDialogue")]
    public void StartDialogue()
    {
        if (localizedDialogues.Count == 0)
        {
            Debug.LogWarning("Hiç diyalog satırı tanımlanmamış!");
            return;
        }
        NPCIcon.sprite = npcIcon;
        dialogueActive = true;
        currentDialogueIndex = 0;

        if (dialoguePanel != null)
            dialoguePanel.SetActive(true);

        onDialogueStart?.Invoke();
        DisplayCurrentDialogue();
    }

    private void DisplayCurrentDialogue()
    {
        if (currentDialogueIndex >= localizedDialogues.Count)
        {
            EndDialogue();
            return;
        }

        string currentLine = localizedDialogues[currentDialogueIndex];

        // Stopping the previous coroutine keeps two typewriters from writing to the same text at
        // once.
        if (typewriterCoroutine != null)
            StopCoroutine(typewriterCoroutine);

        if (continuePrompt != null)
            continuePrompt.SetActive(false);

        typewriterCoroutine = StartCoroutine(TypewriterEffect(currentLine));
    }

    private IEnumerator TypewriterEffect(string text)
    {
        isTyping = true;
        dialogueText.text = "";

        // The text is rebuilt by appending, so the label holds the partial line between waits.
        foreach (char letter in text)
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(typewriterSpeed);
        }

        isTyping = false;
        onDialogueLineComplete?.Invoke();

        if (continuePrompt != null)
            continuePrompt.SetActive(true);
    }

    /// <summary>
    /// The first press during typing shows the whole line at once; a press after that moves to the
    /// next line.
    /// </summary>
    public void HandleSpaceInput()
    {
        if (isTyping)
        {
            CompleteCurrentLine();
        }
        else
        {
            NextDialogue();
        }
    }

    private void CompleteCurrentLine()
    {
        if (typewriterCoroutine != null)
            StopCoroutine(typewriterCoroutine);

        // The full line replaces the partial text, and the line-complete event fires here too, so
        // it fires once per line whether typing finished or was skipped.
        string currentLine = localizedDialogues[currentDialogueIndex];
        dialogueText.text = currentLine;

        isTyping = false;
        onDialogueLineComplete?.Invoke();

        if (continuePrompt != null)
            continuePrompt.SetActive(true);
    }

    private void NextDialogue()
    {
        // Past the last line, DisplayCurrentDialogue calls EndDialogue instead of indexing.
        currentDialogueIndex++;
        DisplayCurrentDialogue();
    }

    private void EndDialogue()
    {
        dialogueActive = false;

        if (dialoguePanel != null)
            dialoguePanel.SetActive(false);

        if (continuePrompt != null)
            continuePrompt.SetActive(false);

        if (dialogueText != null)
            dialogueText.text = "";

        // onDialogueEnd fires both on a natural end and on StopDialogue.
        onDialogueEnd?.Invoke();
    }

    public void StopDialogue()
    {
        if (typewriterCoroutine != null)
            StopCoroutine(typewriterCoroutine);

        EndDialogue();
    }

    /// <summary>
    /// Yeni bir LocalizedString diyalog satırı ekler
    /// </summary>
    public void AddDialogueLine(LocalizedString newLine)
    {
        dialogueLines.Add(newLine);

        // Lokalize edilmiş metni de hemen çek
        string localizedText = newLine.GetLocalizedString();
        // Resolving the new line at once keeps both lists the same length, so an active dialogue
        // shows it when it is reached.
        localizedDialogues.Add(localizedText);
    }

    public void ClearDialogues()
    {
        dialogueLines.Clear();
        localizedDialogues.Clear();
        // Only the data is cleared; an open panel and the active flag are left as they are.
        currentDialogueIndex = 0;
    }

    /// <summary>
    /// Diyalogun aktif olup olmadığını kontrol eder
    /// </summary>
    public bool IsDialogueActive()
    {
        return dialogueActive;
    }

    /// <summary>
    /// Şu an typewriter efekti devam ediyor mu kontrol eder
    /// </summary>
    public bool IsCurrentlyTyping()
    {
        return isTyping;
    }
}
