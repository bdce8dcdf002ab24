/*
 * Runs the game's state machine (attract, in-game, game over) on Fire1 and drives level flow
 * through events from the player and the mine manager. A level starts by seeding mines. Once
 * seeding ends, the ship appears and is unlocked. Each destroyed mine adds score. Clearing all
 * mines plays the level-done particles, and when the particle monitor reports them finished the
 * next level begins. Losing the ship costs a life and either restarts the level or ends the game.
 */
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public PlayerManager player;
    public MineManager mines;
    public Transform bullets;
    public TextMessage message;

    public ParticleSystem levelDoneParticles;

    public TextMeshPro scoreText;
    public PlayerLives playerLives;
  

    public GameObject titleScene;
    public GameObject gameScene;


    enum GameStateID
    {
        Attract,
        InGame,
        GameOver
    }

    GameStateID gameState;
    int currentLives = 3;

    /// <summary>
    /// Rows are mine types 0 to 3 and columns are scales 0 to 2. For example, type 2 at scale 1
    /// scores 535.
    /// </summary>
    readonly static int[,] minescore =
        {
            {100, 135, 200,}, {325, 360, 425,}, {500, 535, 600,}, {750, 785, 850,}
        };    // minescore[type,scale] = points

    const int minesPerLevel = 4;

    int currentLevel;
    int currentScore;

    /// <summary>
    /// Each subscription here is undone in OnDisable, so toggling the manager never leaves
    /// duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        player.PlayerDestroyedEvent += Player_PlayerDestroyedEvent;
        mines.MinesSeededEvent += Mines_MinesSeededEvent;
        mines.MinesClearedEvent += Mines_MinesClearedEvent;
        mines.MineDestroyedEvent += Mines_MineDestroyedEvent;

        var pm = levelDoneParticles.GetComponent<ParticleMonitor>();
       
        pm.particleSystemDone.AddListener(NextLevelParticlesDone);
    }



    private void OnDisable()
    {
        player.PlayerDestroyedEvent -= Player_PlayerDestroyedEvent;
        mines.MinesSeededEvent -= Mines_MinesSeededEvent;
        mines.MinesClearedEvent -= Mines_MinesClearedEvent;
        mines.MineDestroyedEvent -= Mines_MineDestroyedEvent;

        var pm = levelDoneParticles.GetComponent<ParticleMonitor>();

        pm.particleSystemDone.RemoveListener(NextLevelParticlesDone);
    }

    private void Update()
    {
        // Fire1 during play is not handled here, so it only changes state from attract or game
        // over.
        if (Input.GetButtonDown("Fire1") == true)
        {
            switch (gameState)
            {
                case GameStateID.Attract:
                    StartGame();
                    break;
                case GameStateID.GameOver:
                    StartAttractMode();
                    break;
            }
        }
    }

    private void StartAttractMode()
    {
        ShowScene(GameStateID.Attract);
        gameState = GameStateID.Attract;
    }

    void ShowScene(GameStateID scene)
    {
        titleScene.SetActive(scene == GameStateID.Attract);
        gameScene.SetActive(scene == GameStateID.InGame);
    }


    private void Mines_MineDestroyedEvent(int type, int scale)
    {
        var score = minescore[type, scale];
        currentScore += score;
        UpdateScore();
    }

    private void Mines_MinesSeededEvent()
    {
        player.Show(true);
        player.LockShipControls(false);
        // The level is stored zero-based and shown one-based, so level 0 displays "MINE FIELD 1".
        ShowMessage($"MINE FIELD {currentLevel + 1}");
    }

    public void StartGame()
    {
        ShowScene(GameStateID.InGame);

        gameState = GameStateID.InGame;
        currentScore = 0;
        currentLevel = 0;
        currentLives = 3;
        UpdateScore();
        UpdateLives();
        StartLevel();
    }

    private void UpdateLives()
    {
        playerLives.SetLives(currentLives);
       
    }

    private void UpdateScore()
    {
        scoreText.text = currentScore.ToString();
    }

    private void Mines_MinesClearedEvent()
    {
        levelDoneParticles.Play();
        player.ResetShip();
        // Controls stay locked until the next seeding completes and Mines_MinesSeededEvent unlocks
        // them.
        player.LockShipControls(true);
    }

    private void NextLevelParticlesDone()
    {
        currentLevel++;
       
        StartLevel();
    }

    private void Player_PlayerDestroyedEvent()
    {
        currentLives--;
        UpdateLives();
        if (currentLives > 0)
        {
            // currentLevel is unchanged, so the same mine field is seeded again from scratch.
            StartLevel();
        }
        else
        {
            ShowMessage("GAME OVER");
            gameState = GameStateID.GameOver;
        }
    }

    private void StartLevel()
    {
        int[] mineTypes = new int[minesPerLevel];
        for (int i = 0; i < minesPerLevel; i++)
        {
            // Each of the four mines takes two bits of the level number. With four prefabs, level
            // 6 (binary 0110) gives 2, 1, 0, 0 for i = 0 to 3. These are stored in reverse as [0,
            // 0, 1, 2], and level 0 yields four type-0 mines.
            int t = (currentLevel >> (i * 2)) % mines.minePrefabs.Length;
            mineTypes[minesPerLevel - i - 1] = t;
        }

        player.Show(false);
        mines.StartLevel(mineTypes);
    }

    void ShowMessage(string text)
    {
        message.ShowMessage(true, text);
    }
}
