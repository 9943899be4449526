/*
 * Runs one level: Awake builds the player, its shared camera targets and the audio manager, and
 * Update turns the player's x position into actProgress, which drives the progress bar, best
 * progress, star unlocks and which level elements are enabled. The static Player.OnPlayerDead and
 * Player.OnPlayerEnd events start the death and finish coroutines. Both save the run's percentage
 * through SaveRunProgress. The death and retry paths reset the player, lights, ground and elements
 * while an overlay covers the screen, then fade back out. A hit (AnimatePlayerHit) freezes the
 * player, moves it back to activeCheckPoint, and Update releases it on the next click, or at once
 * when resumeWithoutClick is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class LevelController : MonoBehaviour {
    private PlayerCube playerCube;
    private CanvasManager canvasManager;

    [SerializeField] public PlayerController playerController;
    [SerializeField] public EndController endController;
    [SerializeField] public GameUIController uiController;
    [SerializeField] public CameraController cameraController;
    [HideInInspector] public ProCamera2D proCamera;

    [SerializeField] public LevelData levelData;
    [SerializeField] public LightingController lightsController;
    [SerializeField] public GroundControl ground;
    

    /// <summary>
    /// Start sets all three: endPos is the near edge of the end trigger, and endMinStart is the
    /// run's length that Update divides by.
    /// </summary>
    private float startPos, endPos, endMinStart;
    public float actProgress;
    /// <summary>
    /// Last rounded cell of the player, kept so Update refreshes elements only when the cell
    /// changes.
    /// </summary>
    private float elementsCheckIdx;
    private PracticeModeController practice;
    private int attempt = 1;
    private int currentLevel;
    
    /// <summary>
    /// Hit points; AnimatePlayerHit lowers this and shows one target fewer than the remaining
    /// health.
    /// </summary>
    public int health = 5;
    public bool canBeHit = true;
    public float posChanger = 999f;
    /// <summary>
    /// Static, so it outlives the scene; it holds the x of each coin claimed in the run and is
    /// cleared at Start and on retry.
    /// </summary>
    public static List<int> claimedCoins = new List<int>();
    public static bool isPracticeMode;
    
    [HideInInspector] public GameObject playerPrefab;
    [HideInInspector] public GameObject targetPrefab;
    
    public GameObject checkPointPrefab;
    public GameObject canvasPrefab;
    public GameObject audioManagerPrefab;
    public List<Vector3> trackPositions;
    public List<float> trackDistance;
    public List<Quaternion> trackRotation;
    public GameObject activeCheckPoint;
    public float checkPointPosX;
    public GameObject checkPointStart;

    /// <summary>
    /// While true, Update counts waitTime down, and the next mouse release unfreezes the player.
    /// </summary>
    public bool waitingOnClick;
    public static bool noStop;
    public bool resumeWithoutClick;
    
    public GameObject firstActiveCheckPoint;
            
    private float maxVolume;
    private float time;
    private bool end;
    public float waitTime;
    public int firstTime;
    

    public void InstantiateCheckPoint()
    {
        checkPointPrefab = Resources.Load("Prefabs/CheckPoint", typeof(GameObject)) as GameObject;

        checkPointStart = Instantiate(checkPointPrefab, Vector3.zero, Quaternion.identity);
    }
    
    void Awake() {
        proCamera = Camera.main.gameObject.GetComponent<ProCamera2D>();
        playerPrefab = Resources.Load("Prefabs/Player", typeof(GameObject)) as GameObject;
        targetPrefab = Resources.Load("Prefabs/target", typeof(GameObject)) as GameObject;
        audioManagerPrefab = Resources.Load("Prefabs/AudioManager", typeof(GameObject)) as GameObject;
        Instantiate(audioManagerPrefab, Vector3.zero, Quaternion.identity);
        playerController = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity).GetComponent<PlayerController>();
        playerController.proCamera = proCamera;
        playerController.plCube.SetCamera(Camera.main);
        playerController.plRocket.SetCamera(Camera.main);
        
        // Each target Transform goes into both the cube's and the rocket's array, so moving or
        // hiding one form's target acts on the other's too.
        playerController.plCube.targets = new Transform[4];
        playerController.plRocket.targets = new Transform[4];
        
        for (int i = 0; i < playerController.plCube.targets.Length; i++) {
            Transform target = Instantiate(targetPrefab, Vector3.zero, Quaternion.identity).transform;
            playerController.plCube.targets[i] = target;
            playerController.plRocket.targets[i] = target;
        }
        
        playerController.plCube.levelController = this;
        playerController.plRocket.levelController = this;
        
      
        // Player data is loaded on demand, because the language below and the later progress and
        // coin saves read it.
        if (DataController.PlayerData == null) {
            DataController.LoadPlayer();
        }
        LanguageManager.Instance.ChangeLanguage(DataController.PlayerData.GetLanguage());

        // practice has to be fetched before SetPracticeMode(false), which calls practice.Reset.
        practice = GetComponent<PracticeModeController>();

        // The events are static, so these handlers are removed in OnDestroy; otherwise they would
        // stay attached after this controller is gone.
        Player.OnPlayerDead += EventPlayerDead;
        Player.OnPlayerEnd += EventPlayerEndEnter;
        SetPracticeMode(enabled: false);

        GameObject globalControllerObject = new GameObject("GlobalController");
        globalControllerObject.AddComponent<GlobalController>();
        globalControllerObject.GetComponent<GlobalController>().currentLevel = 1;
        // Coin and progress saves use this level number, while music, stars and levelProgress use
        // the currentLevel PlayerPrefs key.
        currentLevel = GlobalController.Instance.currentLevel;
        
        canvasManager = FindObjectOfType<CanvasManager>();
        if (CommonScript.i.levelClipId != null)
        {
            AudioManager.instance.music[CommonScript.i.levelClipId[PlayerPrefs.GetInt("currentLevel")]].source.Play();
            // maxVolume keeps the track's starting volume.
            maxVolume = AudioManager.instance.music[CommonScript.i.levelClipId[PlayerPrefs.GetInt("currentLevel")]].source.volume;   
        }
        waitTime = 1f;
        
    }

    private void OnDestroy() {
        Player.OnPlayerDead -= EventPlayerDead;
        Player.OnPlayerEnd -= EventPlayerEndEnter;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // When the app is sent to the background, the pause menu opens, unless it is already
        // showing.
        if (pauseStatus && !canvasManager.pauseIsActive)
        {
            canvasManager.TriggerPause();
        }
    }

    IEnumerator Start() {
        Debug.Log("Level: " + PlayerPrefs.GetInt("currentLevel"));
     
        
        startPos = playerController.transform.position.x;
        // Example: a player starting at x 0 and an end at x 100 with a collider 10 wide give
        // endPos 90 and endMinStart 90.
        endPos = endController.transform.position.x - endController.GetComponent<BoxCollider2D>().size.x;
        endMinStart = endPos - startPos;

        cameraController.Init();
        playerController.Init(levelData.playerPositon, endController);
        uiController.ShowProgressBar(1.5f);

        lightsController.Restart();
        uiController.OverlayIn();

        playerController.plCube.ResetFollow();
        // Enables the opening window of elements with the same call used after a full restart by
        // death or retry.
        levelData.EnableElements(-20, (levelData.playerX / 20) * 20, 39);
        // The attempt count and coin reset wait until the overlay has faded out.
        yield return StartCoroutine(uiController.AnimOverlayOut());
        
        uiController.ShowAttempt(attempt);            
        claimedCoins.Clear();
        playerController.plCube.ResetFollow();
    }
    
    private void Update()
    {
        // The first two times waitingOnClick turns on, it is cleared at once, so no click is
        // needed; PlayerDead sets firstTime back to 0.
        if (waitingOnClick && firstTime < 2)
        {
            firstTime += 1;
            waitingOnClick = false;
        }
        
        
        // Best progress per level only rises, and each new high is saved straight away.
        if (CommonScript.i.levelProgress[PlayerPrefs.GetInt("currentLevel")] < actProgress)
        {
            CommonScript.i.levelProgress[PlayerPrefs.GetInt("currentLevel")] = actProgress;
            CommonScript.i.SaveLevels();
        }

        // Stars unlock in order: above 20% gives the first, above 60% the second and 100% the
        // third. Each check needs the star before it, so a single frame can grant several in turn.
        if (actProgress > 0.2 && CommonScript.i.levelStarsUnlocked[PlayerPrefs.GetInt("currentLevel")] == 0)
        {
            CommonScript.i.levelStarsUnlocked[PlayerPrefs.GetInt("currentLevel")] = 1;
            CommonScript.i.SaveLevels();
            CommonScript.i.starCounter += 1;
            CommonScript.i.SaveStars();
        }
        if (actProgress > 0.6 && CommonScript.i.levelStarsUnlocked[PlayerPrefs.GetInt("currentLevel")] == 1)
        {
            CommonScript.i.levelStarsUnlocked[PlayerPrefs.GetInt("currentLevel")] = 2;
            CommonScript.i.SaveLevels();
            CommonScript.i.starCounter += 1;
            CommonScript.i.SaveStars();
        }
        if (actProgress >= 1 && CommonScript.i.levelStarsUnlocked[PlayerPrefs.GetInt("currentLevel")] == 2)
        {
            CommonScript.i.levelStarsUnlocked[PlayerPrefs.GetInt("currentLevel")] = 3;
            CommonScript.i.SaveLevels();
            CommonScript.i.starCounter += 1;
            CommonScript.i.SaveStars();
        }


        // waitTime falls only while waiting for a click and is reset to one second otherwise, so
        // the hand hint appears after a full second of waiting, unless the game is paused.
        if (waitingOnClick)
        {
            waitTime -= Time.deltaTime;
        }

        else
        {
            waitTime = 1f;
        }

        if (waitTime <= 0f && !canvasManager.pauseIsActive)
        {
            canvasManager.hand.SetActive(true);
        }
        else
        {
            canvasManager.hand.SetActive(false);
        }
       
        
        // Unfreezes the player after a hit: FreezeRotation replaces the FreezePosition set in
        // AnimatePlayerHit, and canBeHit goes true again.
        if ((Input.GetMouseButtonUp(0) && waitingOnClick) || resumeWithoutClick)
        {
            resumeWithoutClick = false;
            waitingOnClick = false;
            playerController.plCube.body.constraints = RigidbodyConstraints2D.None;
            playerController.plCube.body.constraints =  RigidbodyConstraints2D.FreezeRotation;
            playerController.plRocket.body.constraints = RigidbodyConstraints2D.None;
            playerController.plRocket.body.constraints =  RigidbodyConstraints2D.FreezeRotation;
            canBeHit = true;
        }
        
        // Example: startPos 0, endMinStart 90 and the player at x 45 give 0.5. Values past the end
        // are clamped to 1, but a position behind the start stays negative.
        actProgress = (playerController.CurrentPlayerObject.transform.position.x - startPos) / endMinStart;
        if (actProgress > 1f) {
            actProgress = 1f;
        }
        
        // A cell is x / 0.85 rounded, and the window is refreshed only on entering a multiple of
        // 20: x 17 gives cell 20 and passes 0 and 40.
        if (elementsCheckIdx != Mathf.Round(playerController.CurrentPlayerObject.transform.position.x / 0.85f)) {
            elementsCheckIdx = Mathf.Round(playerController.CurrentPlayerObject.transform.position.x / 0.85f);
            if (elementsCheckIdx % 20f == 0f) {
                levelData.EnableElements((int) elementsCheckIdx - 20, (int) elementsCheckIdx + 20, 19);
            }
        }
        
        uiController.SetProgressBar(actProgress);
        // Escape quits from the menu scene or from the pause menu; anywhere else it opens the
        // pause menu.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (SceneManager.GetActiveScene().name == "New Menu" || canvasManager.pauseIsActive)
            {
                Debug.Log("Thanks for playing");
                Application.Quit();
            }
            else
            {
                canvasManager.TriggerPause();
            }
        }
        
        if (end)
        {
            // Advances by a fixed step each frame, not each second, once the end is reached.
            time+=0.0025f;
        }

    }

    void EventPlayerDead()
    {
        StartCoroutine(PlayerDead());
    }

    IEnumerator PlayerDead()
    {
        // Progress is saved before any reset, while actProgress still holds the death position.
        SaveRunProgress((int)(actProgress * 100));
        // The practice timer restarts now, so it places no point while the hit resets the player.
        practice.OnPlayerDead();
        // Later hits go back to the first checkpoint in cube form, and skipped waits are counted
        // from zero again.
        firstTime = 0;
        activeCheckPoint = firstActiveCheckPoint;
        playerController.checkPointPlayerType = PlayerController.PlayerType.Cube;
        attempt += 1;

        // Parallax stays off through the death animation and the fade-in, and is switched back on
        // before the fade-out.
        CameraController.paralax = false;
        yield return StartCoroutine(playerController.DieAnimation());
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(uiController.AnimOverlayIn());


        if (isPracticeMode) {
            // In practice mode, a stored checkpoint restarts the player there; without one, the
            // level restarts from the start.
            if (practice.GetLastCheckpoint() != null) {
                
                playerController.ResetPractice(practice.GetLastCheckpoint());
                lightsController.RestartOnPosition(practice.GetLastCheckpoint());
                levelData.Restart();
                ground.ResetAtCamera();

                // The window starts 20 cells behind the player and ends at its cell rounded down
                // to a multiple of 20, e.g. cell 47 gives 27 and 40.
                int playerCell = (int) Mathf.Round(playerController.CurrentPlayerObject.transform.position.x / 0.85f);
                levelData.EnableElements(playerCell - 20, (playerCell / 20) * 20, 39);
            } else {
                playerController.Reset();
                lightsController.Restart();
                levelData.Restart();
                ground.Reset();
                levelData.EnableElements(-20, (levelData.playerX / 20) * 20, 39);
            }
        } else {
            ground.Reset();
            playerController.Reset();
            lightsController.Restart();
            levelData.Restart();
            levelData.EnableElements(-20, (levelData.playerX / 20) * 20, 39);
        }
        uiController.HideNewBest();
        uiController.ShowProgressBar(1.5f);
        
        CameraController.paralax = true;
        yield return StartCoroutine(uiController.AnimOverlayOut());

        uiController.ShowAttempt(attempt);

        FindObjectOfType<Player>().ResetFollow();
        
        // The same release as in Update, so the player can move again after the respawn.
        playerController.plCube.body.constraints = RigidbodyConstraints2D.None;
        playerController.plCube.body.constraints =  RigidbodyConstraints2D.FreezeRotation;
        playerController.plRocket.body.constraints = RigidbodyConstraints2D.None;
        playerController.plRocket.body.constraints =  RigidbodyConstraints2D.FreezeRotation;
        canBeHit = true;
     
    }

    void EventPlayerEndEnter()
    {
        StartCoroutine(EndEnterCoroutine());
    }

    IEnumerator EndEnterCoroutine() {
        // Starts the time counter in Update.
        end = true;
        AudioManager.instance.sounds[7].source.Play();
        // Coins are stored only outside practice mode, but progress is saved as 100 in both modes.
        if (!isPracticeMode) {
            HandleCollectedCoins();
        }
        SaveRunProgress(100);
        yield return StartCoroutine(endController.StartAnimation(playerController.CurrentPlayerObject, cameraController));

        yield return new WaitForSeconds(0.8f);
        canvasManager.TriggerResultScreen();
        // The dialog shows claimedCoins.Count, which is filled in practice runs too.
        uiController.ShowCompleteDialog(playerController.GetJumps(), attempt, claimedCoins.Count);
    }

    /// <summary>
    /// Each claimed x is matched against every coin of the level by x. Only coins not yet set in
    /// the player data are written, so a duplicate x causes no second write.
    /// </summary>
    void HandleCollectedCoins() {
        List<LevelElementData> coins = levelData.GetCoins();
        foreach (int claimed in claimedCoins) {
            foreach (LevelElementData coin in coins) {
                if (claimed == coin.x && !DataController.PlayerData.GetLevelData(currentLevel).coins[coin.coinIndex]) {
                    DataController.PlayerData.SetCoinAtLevel(currentLevel, coin.coinIndex);
                }
            }
        }
    }
    
    /// <summary>
    /// Restarts the run from the level start; as at a death, later hits go back to the first
    /// checkpoint in the cube form.
    /// </summary>
    public IEnumerator OnRetryPressed() {
        activeCheckPoint = firstActiveCheckPoint;
        playerController.checkPointPlayerType = PlayerController.PlayerType.Cube;
        canvasManager.black.SetActive(false);
        canvasManager.resultScreen.SetActive(false);
        
        // Attempts, coins and jumps are reset before the overlay fades in. The level itself is
        // reset only once the overlay covers the screen.
        claimedCoins.Clear();
        attempt = 1;
        playerController.ResetJumps();

        yield return StartCoroutine(uiController.AnimOverlayIn());

        ground.Reset();
        playerController.Reset();
        
        uiController.ShowProgressBar(1.5f);
        uiController.HideNewBest();
        lightsController.Restart();
        levelData.Restart();
        levelData.EnableElements(-20, (levelData.playerX / 20) * 20, 39);

        CameraController.paralax = true;
        yield return StartCoroutine(uiController.AnimOverlayOut());

        uiController.ShowAttempt(attempt);
    }

    public void HideCanvas() {
        if (uiController.GetCanvas().activeSelf) {
            uiController.GetCanvas().SetActive(false);
        }
    }

    public void OnPausePressed() {
        // Ignored while the player object is stopped, so parallax and the UI stay as they are.
        if (!playerController.CurrentPlayerObject.IsStop) {
            CameraController.paralax = false;
            playerController.Pause(true);
            uiController.PausePressed();
        }
    }

    public void Resume() {
        CameraController.paralax = true;
        playerController.Pause(false);
        if (isPracticeMode) {
            uiController.SetPracticeMode(enable: true);
        }
        uiController.GetCanvas().SetActive(false);
    }

    /// <summary>
    /// Besides switching the component, the static isPracticeMode decides which progress
    /// SaveRunProgress writes, whether coins are stored and how PlayerDead restarts.
    /// </summary>
    public void SetPracticeMode(bool enabled) {
        practice.enabled = enabled;
        if (enabled) {
            practice.Init(playerController, lightsController);            
        } else {
            practice.Reset();
        }
                                
        isPracticeMode = enabled;
        uiController.SetPracticeMode(enabled);
    }

    public void StartPracticeMode() {
        SetPracticeMode(enabled: true);
        StartCoroutine(OnRetryPressed());
    }

    public bool SaveProgress(int value)
    {
        // True only for a strictly higher value, so equalling the best shows no new best.
        if (DataController.PlayerData.GetLevelData(currentLevel).progressNormal < value)
        {
            DataController.PlayerData.SetProgressNormalAtLevel(currentLevel, value);
            return true;
        }
        
        return false;
    }
    
    public bool SaveProgressPractice(int value)
    {
        // Same rule as SaveProgress, applied to the practice best.
        if (DataController.PlayerData.GetLevelData(currentLevel).progressPractice < value)
        {
            DataController.PlayerData.SetProgressPracticeAtLevel(currentLevel, value);
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Saves the run's percentage as normal or practice progress, as the run is, and shows a new
    /// best.
    /// </summary>
    void SaveRunProgress(int value)
    {
        if (isPracticeMode ? SaveProgressPractice(value) : SaveProgress(value))
        {
            StartCoroutine(uiController.ShowNewBest(value));
        }
    }

    public IEnumerator AnimatePlayerHit()
    {
        // canBeHit stays false until Update or PlayerDead releases the player. The player is held
        // in place for one second before it moves to the checkpoint.
        canBeHit = false;
        health -= 1;
        StartCoroutine(playerController.HitAnimation());
        playerController.plCube.body.constraints = RigidbodyConstraints2D.FreezePosition;
        playerController.plRocket.body.constraints = RigidbodyConstraints2D.FreezePosition;
        yield return new WaitForSeconds(1f);
        // With health 4 after a first hit, targets 0 to 2 stay shown and target 3 is hidden. At
        // health 1 or less, all four are hidden.
        for (int i = 0; i < playerController.plRocket.targets.Length; i++)
        {
            if (i < health - 1)
            {
                playerController.plRocket.targets[i].gameObject.SetActive(true);
                playerController.plCube.targets[i].gameObject.SetActive(true);
            }
            else
            {
                playerController.plRocket.targets[i].gameObject.SetActive(false);                
                playerController.plCube.targets[i].gameObject.SetActive(false);   
            }
            
        }
        // activeCheckPoint has to be set before a hit; PlayerDead and retry point it at
        // firstActiveCheckPoint.
        playerController.ResetAtPos(activeCheckPoint.transform.position, playerController.checkPointPlayerType);
        levelData.Restart();
        ground.ResetAtCamera();

        int playerCell = (int) Mathf.Round(playerController.CurrentPlayerObject.transform.position.x / 0.85f);
        levelData.EnableElements(playerCell - 20, (playerCell / 20) * 20, 39);

        lightsController.background.ResetPositionPractice(activeCheckPoint.transform.position);
        playerController.plCube.ResetFollow();
        
        // Puts all four shared targets on whichever form is current.
        for (int i = 0; i < playerController.plRocket.targets.Length; i++)
        {
            if (playerController.CurrentPlayerType == PlayerController.PlayerType.Cube)
            {
                playerController.plCube.targets[i].transform.position = playerController.plCube.transform.position;
            }
            else
            {
                playerController.plRocket.targets[i].transform.position = playerController.plRocket.transform.position;
            }
        }
        // With noStop set, Update releases the player on its next frame without waiting for a
        // click.
        if (noStop)
        {
            resumeWithoutClick = true;
        }
    }
    
}
