/*
 * Runs a three-lane dodging minigame. Each frame the enemy car falls at EnemyCarSpeed, and the
 * player switches lanes with A and D or through PlayerGoLeft and PlayerGoRight. An enemy that
 * passes ResetY in another lane scores a point, speeds up the game and respawns in a random lane.
 * One that drops below CrushY in the player's lane ends the round, saving the high score and
 * adding the score to gold. Init only lays out the board and leaves IfGameOver set, so play starts
 * only when Restart is called, and Restart also sets the speed.
 */
using UnityEngine;

public class BrickCar : MonoBehaviour {
    public UILabel ScoreLabel;
    public UILabel HighScoreLabel;
    public UILabel HighScoreHint;
    private int Score;
    private int HighScore;
    private bool IfGameOver;
    public UILabel GameOverLabel;
    private int InitialEnemyCarSpeed = 100;
    private int MaxEnemyCarSpeed = 500;
    public int EnemyCarSpeed;
    public GameObject EnemyCar;
    /// <summary>
    /// The lane values 1 to 3 match, case for case, the integers GenerateEnemyCar draws.
    /// </summary>
    private enum BrickCarPos {
        Left = 1,
        Middle = 2,
        Right = 3
    }
    private BrickCarPos EnemyCarPos;
    Vector3 EnemyPosLeft = new Vector3(-60, 150, 0);
    Vector3 EnemyPosMiddle = new Vector3(0, 150, 0);
    Vector3 EnemyPosRight = new Vector3(60, 150, 0);
    public GameObject PlayerCar;
    BrickCarPos PlayerCarPos;
    Vector3 PlayerPosLeft = new Vector3(-60, -100, 0);
    Vector3 PlayerPosMiddle = new Vector3(0, -100, 0);
    Vector3 PlayerPosRight = new Vector3(60, -100, 0);
    Transform EnemyTr;
    Transform PlayerTr;
    /// <summary>
    /// A crash is decided by lane equality plus this height alone, with no x test. At the starting
    /// speed of 100, an enemy spawned at y 150 reaches this height after 1.9 seconds.
    /// </summary>
    private float CrushY = -40;
    private float ResetY = -100;
    public Transform Road;
    private Vector3 tmpvector;
    /// <summary>
    /// Counts frames so the road flips every third rendered frame, which means the road's flicker
    /// rate follows the frame rate while the enemy's movement does not.
    /// </summary>
    private int count = 0;

    /// <summary>
    /// Transforms are cached here, so Init and Restart rely on Awake having run first.
    /// </summary>
    private void Awake() {
        EnemyTr = EnemyCar.transform;
        PlayerTr = PlayerCar.transform;
    }

    public void Init() {
        PlayerCarPos = BrickCarPos.Middle;
        NGUITools.SetActive(GameOverLabel.gameObject, false);
        NGUITools.SetActive(HighScoreHint.gameObject, false);
        Score = 0;
        HighScore = PlayerData.Instance.GetBrickHighScore();
        HighScoreLabel.text = HighScore.ToString();
        ScoreLabel.text = Score.ToString();
        // Stays true, so Update and the lane moves do nothing until Restart clears it.
        IfGameOver = true;
        EnemyTr.localPosition = EnemyPosMiddle;
        EnemyCarPos = BrickCarPos.Middle;
        PlayerTr.localPosition = PlayerPosMiddle;
        PlayerCarPos = BrickCarPos.Middle;
    }

    private void TouchBottom() {
        Score++;
        // Speed rises by 10 every 5 points: Score 12 gives 12 * 0.2 = 2.4, truncated to 2, so 100
        // + 20 = 120. From Score 200 the formula reaches 500, and the clamp holds it there.
        EnemyCarSpeed = InitialEnemyCarSpeed + 10 * (int)(Score * 0.2f);
        EnemyCarSpeed = Mathf.Clamp(EnemyCarSpeed, InitialEnemyCarSpeed, MaxEnemyCarSpeed);
        ScoreLabel.text = Score.ToString();
        GenerateEnemyCar();
    }
    
    public void GenerateEnemyCar() {
        // The int overload of Random.Range excludes its upper bound, so t is 1, 2 or 3, and the
        // default case is reached only if that range changes. Each spawn position also resets y to
        // 150.
        int t = UnityEngine.Random.Range(1, 4);
        switch (t) {
            case 1:
                EnemyTr.localPosition = EnemyPosLeft;
                EnemyCarPos = BrickCarPos.Left;
                break;
            case 2:
                EnemyTr.localPosition = EnemyPosMiddle;
                EnemyCarPos = BrickCarPos.Middle;
                break;
            case 3:
                EnemyTr.localPosition = EnemyPosRight;
                EnemyCarPos = BrickCarPos.Right;
                break;
            default:
                EnemyTr.localPosition = EnemyPosMiddle;
                EnemyCarPos = BrickCarPos.Middle;
                break;
        }
    }

    void Update() {
        if (IfGameOver)
            return;
        count++;
        if (count >= 3) {
            tmpvector = Road.localPosition;
            // Negating y makes the road alternate between two mirrored heights.
            tmpvector.y *= -1;
            Road.localPosition = tmpvector;
            count = 0;
        }
        // Multiplying by deltaTime keeps the fall rate in units per second whatever the frame
        // rate.
        EnemyTr.localPosition += -EnemyCarSpeed * Vector3.up * Time.deltaTime;
        // This runs before the reset test, so a same-lane enemy always ends the round: CrushY lies
        // above ResetY, and even a frame step that jumps past both is caught here first. Moving
        // into the enemy's lane while it is between the two heights also ends the round on the
        // next frame.
        if (EnemyCarPos == PlayerCarPos) {
            if (EnemyTr.localPosition.y < CrushY) {
                GameOver();
                return;
            }
        }

        if (EnemyTr.localPosition.y < ResetY) {
            TouchBottom();
        }
        // Input is read after the movement, so a lane change first counts in the next frame's
        // crash test.
        if (Input.GetKeyDown(KeyCode.A))
            PlayerGoLeft();

        if (Input.GetKeyDown(KeyCode.D))
            PlayerGoRight();
    }

    /// <summary>
    /// The high score updates only when it is strictly beaten. Gold always grows by the round's
    /// score, even when that score is zero, and Save runs once after both changes.
    /// </summary>
    private void GameOver() {
        IfGameOver = true;
        NGUITools.SetActive(GameOverLabel.gameObject, true);
        if (Score > HighScore) {
            NGUITools.SetActive(HighScoreHint.gameObject, true);
            HighScore = Score;
            HighScoreLabel.text = HighScore.ToString();
            PlayerData.Instance.SetBrickHighScore(Score);
        }
        PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() + Score);
        PlayerData.Instance.Save();
        UIMainMenuController.instance.TopBar.UpdatePlayerItemNum();
    }
	/// <summary>
	/// Resets the speed to its initial value, because TouchBottom only ever raises it. The road and
	/// the frame counter are left as they were.
	/// </summary>
	public void Restart () {
        IfGameOver = false;
        PlayerTr.localPosition = PlayerPosMiddle;
        PlayerCarPos = BrickCarPos.Middle;
        Score = 0;
        ScoreLabel.text = Score.ToString();
        GenerateEnemyCar();
        NGUITools.SetActive(GameOverLabel.gameObject, false);
        NGUITools.SetActive(HighScoreHint.gameObject, false);
        EnemyCarSpeed = InitialEnemyCarSpeed;
	}

    /// <summary>
    /// Ignored while the round is over, and at the left edge nothing moves. The position and the
    /// lane field change together, so the crash test matches what is drawn.
    /// </summary>
    public void PlayerGoLeft() {
        if (IfGameOver)
            return;
        switch (PlayerCarPos) {
            case BrickCarPos.Left:
                break;
            case BrickCarPos.Middle:
                PlayerTr.localPosition = PlayerPosLeft;
                PlayerCarPos = BrickCarPos.Left;
                break;
            case BrickCarPos.Right:
                PlayerTr.localPosition = PlayerPosMiddle;
                PlayerCarPos = BrickCarPos.Middle;
                break;
            default:
                break;
        }
    }

    public void PlayerGoRight() {
        if (IfGameOver)
            return;
        switch (PlayerCarPos) {
            case BrickCarPos.Left:
                PlayerTr.localPosition = PlayerPosMiddle;
                PlayerCarPos = BrickCarPos.Middle;
                break;
            case BrickCarPos.Middle:
                PlayerTr.localPosition = PlayerPosRight;
                PlayerCarPos = BrickCarPos.Right;
                break;
            case BrickCarPos.Right:
                break;
            default:
                break;
        }
    }
}
