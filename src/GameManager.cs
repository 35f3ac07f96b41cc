/*
 * Tracks a score and a round timer, and ends the round by freezing time and swapping the score
 * canvas for a game-over or game-clear canvas. Other objects call ScoreIncreaser on each hit,
 * while Update checks the score and the 60-second limit every frame. Restart reloads the active
 * scene, and Start then resets the canvases and score.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/*
 * Esta classe é o Game Manager, a classe responsável por definir as ações que que envolvem o núcleo do jogo. "core loop" 
 */
public class GameManager : MonoBehaviour
{
    private int _score;
    private float elapsedTime = 0f;
    public Canvas GameOverCanvas;
    public Canvas GameClearCanvas;
    public Canvas ScoreCanvas;
    public TextMeshProUGUI scoreText;

    void Start()
    {
        // Time.timeScale persists across the scene reload done by Restart, so it must be reset
        // here after EndGameRoutine set it to 0.
        Time.timeScale = 1f;

        _score = 0;
        UpdateScoreText();

        GameOverCanvas.gameObject.SetActive(false);
        GameClearCanvas.gameObject.SetActive(false);
        ScoreCanvas.gameObject.SetActive(true);
    }

    private void Update()
    {
        // Time.deltaTime is 0 while timeScale is 0, so the timer stops once the round ends.
        elapsedTime += Time.deltaTime;

        if (_score >= 10)
            EndGameRoutine(1);
        // A round won in the frame in which 60 s pass shows only game clear.
        else if (elapsedTime >= 60)
        {
            EndGameRoutine(0);
        }

        Debug.Log("ElapsedTime = " + elapsedTime);
    }

    private void UpdateScoreText()
    {
        scoreText.text = "Score: " + _score;
    }

    public int GetScore() { return _score; }

    public void ScoreIncreaser()
    {
        _score += 1;

        if (_score >= 10)
        {
            UpdateScoreText();
            EndGameRoutine(1);
        }
        else
        {
            UpdateScoreText();
        }
    }

    /// <summary>
    /// A signal of 0 shows game over and 1 shows game clear; any other value only hides the score
    /// and freezes time.
    /// </summary>
    public void EndGameRoutine(int signal)
    {
        ScoreCanvas.gameObject.SetActive(false);
        Time.timeScale = 0f;

        if (signal == 0)
        {
            GameOverCanvas.gameObject.SetActive(true);
        }
        else if (signal == 1)
        {
            GameClearCanvas.gameObject.SetActive(true);
        }
    }

    public void Restart()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(currentSceneName);
    }

    public void Quit()
    {
        Debug.Log("Saindo do jogo...");
        Application.Quit();
    }
}
