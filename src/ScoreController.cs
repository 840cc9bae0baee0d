/*
 * Shows a running score and a saved best score on TextMeshPro labels. AddScore adds a level's
 * points to the total and counts the label up over several frames using unscaled time.
 * ShowBestScore compares the total with the best score in PlayerPrefs, saves a higher total, and
 * counts the best-score label up from zero. The best-score label and icon start hidden.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;

public class ScoreController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreText = default;

    [Space, Header("BestScores")]
    [SerializeField] private TextMeshProUGUI bestScoreText = default;
    [SerializeField] private GameObject bestScoreIcon = default;

    [SerializeField] private float scoreAnimationSpeed = 2f;
    private int score = 0;
    private int lastLevelScore = 0;

    [HideInInspector] public UnityEvent onHUDShowed = new UnityEvent();

    public void InvokeOnHUDShowed()
    {
        onHUDShowed?.Invoke();
    }

    public void OpacityScores(float opacity)
    {
        scoreText.DOFade(opacity, 0);
        bestScoreText.DOFade(opacity, 0);
    }

    private void Start()
    {
        scoreText.text = score.ToString();
        bestScoreText.gameObject.SetActive(false);
        bestScoreIcon.SetActive(false);
    }

    public void AddScore(int score)
    {
        lastLevelScore = score;
        StartCoroutine(MakeScoreAnimation());
    }

    public void ShowBestScore()
    {
        bestScoreText.gameObject.SetActive(false);
        bestScoreIcon.SetActive(false);

        int _bestScore = PlayerPrefs.GetInt("BestScore", 0);
        // A stored 0 counts as no earlier best, so the first result is saved without showing the
        // icon or label.
        var firstTime = _bestScore == 0;
        if (_bestScore < score)
        {
            if (!firstTime)
            {
                bestScoreIcon.SetActive(true);
            }
            PlayerPrefs.SetInt("BestScore", score);
        }

        if (!firstTime)
        {
            bestScoreText.gameObject.SetActive(true);
            StartCoroutine(MakeBestScoreAnimation());
        }
    }

    private IEnumerator MakeScoreAnimation()
    {
        // Counting starts from the previous total, so the label runs from the old score to the new
        // one.
        float amount = score;
        score += lastLevelScore;

        float x = 0;

        while (Mathf.Round(amount) != score)
        {
            // Lerp with t equal to 1 returns its second argument, so each step is
            // unscaledDeltaTime*(lastLevelScore+speed)/4; 100 points at speed 2 and 60 fps gives
            // about 0.43 per frame.
            x = Time.unscaledDeltaTime * Mathf.Lerp(
                1, (lastLevelScore + scoreAnimationSpeed) / 4, 1);

            // Once the next step would reach the total, the exact total is written and the loop
            // ends, so the label never shows a value past it.
            if (Mathf.Round(amount + x) >= score)
            {
                scoreText.text = score.ToString();
                break;
            }
            amount += x;
            scoreText.text = Mathf.Round(amount).ToString();
            yield return null;
        }
    }

    private IEnumerator MakeBestScoreAnimation()
    {
        int bestScore = PlayerPrefs.GetInt("BestScore", 0);
        float amount = 0;
        float x = 0;
        while (Mathf.Round(amount) != bestScore)
        {
            // The step scales with bestScore+speed, so the count from zero finishes in roughly one
            // second of unscaled time for any best score.
            x = Time.unscaledDeltaTime * Mathf.Lerp(
                1, bestScore + scoreAnimationSpeed, 1);

            if (Mathf.Round(amount + x) >= bestScore)
            {
                bestScoreText.text = "Best Score: " + bestScore.ToString();
                break;
            }
            amount += x;
            bestScoreText.text = "Best Score: " + Mathf.Round(amount).ToString();
            yield return null;
        }
    }
}
