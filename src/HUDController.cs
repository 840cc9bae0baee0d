/*
 * Drives the in-level HUD: a countdown slider, an animated level description, win and lose final
 * screens, pause, and the level-path label and progress bar. Init must run first. It wires the
 * button listeners and records the starting alpha, position and scale of the animated elements,
 * which the reset methods restore before each replay. Outside code reacts through three
 * UnityEvents (hide, go to map, HUD shown) using the Subscribe and RemoveListeners methods. The
 * HUD-shown event is relayed from ScoreController.
 */
using System.Collections;
using DG.Tweening;
using Sound;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    [SerializeField, Header("Animation Timing")] private int delayBeforeAnimation = 250;

    [SerializeField] private GameObject finishPanel;
    [SerializeField] private GameObject nextLevelButton;
    [SerializeField] private GameObject loseButton;
    [SerializeField] private TextMeshProUGUI levelsPathText;
    [SerializeField] private Image levelsPathProgress;
    [SerializeField] private Animator animator;

    [SerializeField] private Slider timer;
    private float levelTime;
    /// <summary>
    /// True only while the slider counts down. StartLevelTimer sets it; ShowDescription clears it,
    /// and so does the slider reaching zero.
    /// </summary>
    private bool isTicking;

    [SerializeField] private ScoreController scoreController;

    [SerializeField] private Camera cameraHUD;

    [SerializeField] private float fadeTime = 1;
    [SerializeField] private float textMovementTime = 0.7f;
    [SerializeField] private float textScaleTime = 1;

    [SerializeField, Space(), Header("Description Animation")] private Image descriptionPanel;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Transform descriptionTextPosition;
    private float startFade;
    private Vector3 startTextMovement, startTextScale;

    [SerializeField, Space(), Header("Final Window Animation")]
    private GameObject finalWindowContainer;

    [SerializeField] private Image finalFade;
    [SerializeField] private Image finalTextFade;
    [SerializeField] private TextMeshProUGUI finalText;
    [SerializeField] private Color winColor, loseColor;
    private float startFinalFade, startFinalFadeTextFade, startFinalTextFade;
    private Vector2 startFinalScale;

    [SerializeField, Space(), Header("Pause")]
    private Button pauseButton;

    [SerializeField] private GameObject pausePanel;
    [SerializeField] private Button resumeButton;
    [SerializeField] private Button menuButton;

    public Camera CameraHUD => cameraHUD;
    /// <summary>
    /// ShowFinishLevel sets this to Show and HidePanel sets it to Hide; this class never reads it.
    /// </summary>
    public HUDState State { get; set; }

    UnityEvent onHUDShowed = new UnityEvent();
    UnityEvent onHUDHide = new UnityEvent();
    UnityEvent onGoMap = new UnityEvent();

    private LevelConfig.Model model;
    /// <summary>
    /// Both the pause and resume buttons call Pause, so they flip this same flag.
    /// </summary>
    private bool paused;

    public void Init()
    {
        pausePanel.SetActive(false);
        pauseButton.onClick.AddListener(Pause);
        resumeButton.onClick.AddListener(Pause);
        menuButton.onClick.AddListener(() =>
        {
            SoundManager.Instance.MakeSound(SoundType.UIClick);
            // Restores the normal time scale, which Pause may have set to 0, before leaving for
            // the map.
            Time.timeScale = 1;
            onGoMap?.Invoke();
        });

        HidePanel();
        HideAllButtons();
        timer.gameObject.SetActive(false);
        // Relays ScoreController's event through this HUD's own onHUDShowed, so subscribers only
        // need this component.
        scoreController.onHUDShowed.AddListener(CallOnHUDShowed);

        // The values captured below are what ResetDescription and ResetFinalWindow restore, so
        // they must be read before any tween changes them.
        descriptionPanel.gameObject.SetActive(true);
        startFade = descriptionPanel.GetComponent<Image>().color.a;
        startTextMovement = descriptionText.transform.position;
        startTextScale = descriptionText.transform.localScale;

        startFinalScale = finalText.transform.localScale;
        startFinalFade = finalFade.GetComponent<Image>().color.a;
        startFinalTextFade = finalTextFade.GetComponent<Image>().color.a;
        // The names cross over: startFinalTextFade holds the finalTextFade image alpha and
        // startFinalFadeTextFade holds the finalText alpha. ResetFinalWindow uses them in the same
        // pairing.
        startFinalFadeTextFade = finalText.color.a;
    }

    public void SetCurrentLevel(LevelConfig.Model info)
    {
        model = info;
    }

    /// <summary>
    /// Fires the animator's IS_ON trigger and puts the description back to its starting state, so
    /// the next ShowDescription animates from the beginning.
    /// </summary>
    public void ShowFinishLevel(bool result, bool lastLevel = false)
    {
        State = HUDState.Show;

        animator.SetTrigger("IS_ON");

        ResetDescription();
    }
    private void ResetDescription()
    {
        var color = descriptionPanel.GetComponent<Image>().color;
        // Only alpha is restored; the panel keeps its current RGB.
        color = new Color(color.r, color.g, color.b, startFade);
        descriptionPanel.GetComponent<Image>().color = color;
        descriptionText.transform.position = startTextMovement;
        descriptionText.transform.localScale = startTextScale;
    }

    public void AddScore(int levelScore)
    {
        scoreController.AddScore(levelScore);
    }

    private void Update()
    {
        if (isTicking)
            UpdateTimer();
    }

    public void LoadNextLevel()
    {
        SoundManager.Instance.MakeSound(SoundType.UIClick);
        // Hide listeners run before the IS_OFF trigger and the state change.
        onHUDHide?.Invoke();
        animator.SetTrigger("IS_OFF");
        HidePanel();
    }

    private void HidePanel()
    {
        State = HUDState.Hide;
    }

    private void HideAllButtons()
    {
        nextLevelButton.SetActive(false);
        loseButton.SetActive(false);
    }

    public void GoToMap()
    {
        SoundManager.Instance.MakeSound(SoundType.UIClick);
        onGoMap?.Invoke();
        // The lose button stays non-interactable afterwards; ShowMapButton reactivates its
        // GameObject but does not re-enable it.
        loseButton.GetComponent<Button>().interactable = false;
    }

    public void ShowNextLevelButton()
    {
        // Afterwards exactly one of the two buttons is visible.
        HideAllButtons();
        nextLevelButton.SetActive(true);
    }

    public void ShowMapButton()
    {
        HideAllButtons();
        loseButton.SetActive(true);
    }

    public void UpdateLevelsPath(string newPath)
    {
        levelsPathText.text = newPath;
    }

    public void UpdateLevelsPathProgress(float fill)
    {
        levelsPathProgress.fillAmount = fill;
    }

    public void ShowDescription(string descr)
    {
        timer.gameObject.SetActive(true);
        // The slider shows full while the description plays; the countdown waits for
        // StartLevelTimer.
        timer.value = timer.maxValue;
        isTicking = false;

        descriptionText.gameObject.SetActive(true);

        descriptionText.text = descr;
        StartCoroutine(MakeDescriptionAnimation());
    }

    private IEnumerator MakeDescriptionAnimation()
    {
        // After a short delay the panel fades out and the text flies to descriptionTextPosition
        // while shrinking.
        yield return new WaitForSeconds(0.25f);

        descriptionPanel.DOFade(0, fadeTime);
        descriptionText.GetComponent<RectTransform>().DOMove(descriptionTextPosition.position, textMovementTime);
        // Scales to an absolute 0.5 on every axis, not to half of the current scale.
        descriptionText.GetComponent<RectTransform>().DOScale(0.5f, textScaleTime);
    }

    /// <summary>
    /// For example, time 5 sets the maximum and value to 5. At 60 fps UpdateTimer removes about
    /// 0.0167 per frame and reaches 0 after about 300 frames.
    /// </summary>
    public void StartLevelTimer(float time)
    {
        timer.gameObject.SetActive(true);
        levelTime = time;
        timer.maxValue = time;
        timer.value = time;
        isTicking = true;
    }

    private void UpdateTimer()
    {
        // Uses scaled deltaTime, so the countdown freezes while Pause holds timeScale at 0. Slider
        // clamps value to minValue, so the check below relies on minValue being 0 or less.
        timer.value -= Time.deltaTime;
        if (timer.value <= 0)
        {
            timer.gameObject.SetActive(false);
            isTicking = false;
        }
    }

    private void CallOnHUDShowed() => onHUDShowed?.Invoke();

    public void ShowBestScore()
    {
        scoreController.ShowBestScore();
    }

    public void ShowFinalWindow(bool result)
    {
        ResetFinalWindow();
        finalText.text = result ? "Access Root Granted" : "Access Root Denied";
        SoundManager.Instance.MakeSound(result ? SoundType.Win : SoundType.Lose);
        StartCoroutine(MakeFinalAnimation(result ? winColor : loseColor));
    }

    private void ResetFinalWindow()
    {
        var color = finalFade.GetComponent<Image>().color;
        color = new Color(color.r, color.g, color.b, startFinalFade);
        finalFade.GetComponent<Image>().color = color;

        color = finalTextFade.GetComponent<Image>().color;
        color = new Color(color.r, color.g, color.b, startFinalTextFade);
        finalTextFade.GetComponent<Image>().color = color;

        color = finalText.color;
        color = new Color(color.r, color.g, color.b, startFinalFadeTextFade);
        finalText.color = color;
        finalText.transform.localScale = startFinalScale;
    }

    private IEnumerator MakeFinalAnimation(Color color)
    {
        finalWindowContainer.SetActive(true);
        // Zero-duration tweens set the text scale to 1 and its alpha to 0 before the longer fades
        // begin.
        finalText.transform.DOScale(1, 0);
        finalText.DOFade(0, 0);
        finalFade.DOFade(.5f, 2.5f);
        finalTextFade.DOFade(.85f, 3f);
        // Assigning the win or lose color replaces alpha as well; the 3.5 second fade then takes
        // alpha to 1.
        finalText.color = color;
        finalText.DOFade(1, 3.5f);
        // Scores drop to half opacity during the animation and go back to full once the scale
        // tween completes.
        scoreController.OpacityScores(.5f);
        yield return new WaitForSeconds(.5f);
        // The 0.5 second wait plus this 3 second scale tween makes 3.5 seconds, matching the text
        // fade, before the container is hidden.
        yield return finalText.transform.DOScale(1.3f, 3f).WaitForCompletion();
        scoreController.OpacityScores(1f);

        finalWindowContainer.SetActive(false);
    }

    public void Pause()
    {
        SoundManager.Instance.MakeSound(SoundType.UIClick);
        paused = !paused;
        // Each call flips between paused and running, and the panel follows the flag.
        Time.timeScale = paused ? 0 : 1;
        pausePanel.SetActive(paused);
    }

    /// <summary>
    /// Context-menu entries for previewing the final window from the Inspector.
    /// </summary>
    [ContextMenu("ShowWin")]
    public void ShowWinFinalWindow() => ShowFinalWindow(true);

    [ContextMenu("ShowLose")]
    public void ShowLoseFinalWindow() => ShowFinalWindow(false);

    /// <summary>
    /// RemoveListeners methods clear every runtime listener on that event, not just one
    /// subscriber's.
    /// </summary>
    public void SubscribeOnHide(UnityAction callback) => onHUDHide.AddListener(callback);

    public void RemoveListenersOnHide() => onHUDHide.RemoveAllListeners();

    public void RemoveListenersOnGoMap() => onGoMap.RemoveAllListeners();

    public void SubscribeOnGoMap(UnityAction callback) => onGoMap.AddListener(callback);

    public void RemoveListenersOnHUDShowed() => onHUDShowed.RemoveAllListeners();

    public void SubscribeOnHUDShowed(UnityAction callback) => onHUDShowed.AddListener(callback);
}
