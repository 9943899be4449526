/*
 * Drives the main menu scene: a carousel for choosing a level, shop and instructions panels that
 * slide over the main panel, music and sound toggles, and a shop for player and rocket skins.
 * Button handlers set a flag or direction and take at most a first step; Update then moves each
 * animation on frame by frame until its timer reaches 1 and resets itself. Stars, the selected
 * level, skin status and prices live in CommonScript.i, which this class reads, changes and asks
 * to save. The level, shop and instruction buttons do nothing while any of the three panel
 * animations is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewMenuManager : MonoBehaviour {

    public Text starCountTextMain;
    public GameObject levelProgressPanel;
    /// <summary>
    /// Fraction of the level completed, read from CommonScript in LoadLevelStats; the progress bar
    /// is drawn 530 units wide times this value.
    /// </summary>
    public float levelProgress;
    private float tempProgress;
    public GameObject level;
    private int levelNum;
    public Text levelNameText, levelNameText1;
    public float time;
    public float timeA;
    public float timeShop;
    public float timeInst;
    /// <summary>
    /// 1 slides the carousel to the right-hand level, -1 to the left-hand one, 0 when idle; Update
    /// passes it to AnimateLevelChange.
    /// </summary>
    private int direction = 0;
    /// <summary>
    /// Index 0 is the card on screen and index 1 the card that slides in during a level change.
    /// </summary>
    public GameObject[] levelHolder;
    public Image levelImageHolder;
    public Sprite[] levelImage;
    /// <summary>
    /// Carousel stops built in Start from the screen size: one screen width right of centre, the
    /// centre, and one width left.
    /// </summary>
    private Vector3 rightPos;
    private Vector3 centerPos;
    private Vector3 leftPos;
    public bool animationFinished;
    public bool animationShopFinished;
    public bool animationInstructionFinished;

    /// <summary>
    /// Starts false, so the progress bar grows once as soon as the scene opens;
    /// AnimateLevelChange's caller sets it false again after every slide.
    /// </summary>
    bool animationLevelProgressFinished;
    bool shopIsShow;//false hidden,true show

    public GameObject[] stars;

    public GameObject settingsButton;
    public GameObject musicMute;
    public GameObject soundMute;

    public Text starCountText;

    public GameObject instructions;
    public GameObject main;
    public GameObject shop;

    public Vector2 mainResolution;

    public List<GameObject> buyAblePlayer;
    public Sprite[] playerSkins;
    public Sprite[] rocketSkins;

    /// <summary>
    /// Chooses which skin list the shop rows show: true for player skins, false for rocket skins.
    /// LoadShopStats, TriggerSkinButton, PopUpShow, BuySkin and UseSkin all branch on it.
    /// </summary>
    private bool playerSkinActive;

    public GameObject playerShopObject;
    public GameObject rocketShopObject;
    public Image currentPlayerSkin;
    public Image currentRocketSkin;

    public GameObject popUp;
    public Text skinPrice;
    public Image skinImage;
    public Sprite[] highlight;
    /// <summary>
    /// skinId and tempId carry the slot picked in PopUpShow over to BuySkin; UseSkin then reuses
    /// tempId for the previously equipped slot.
    /// </summary>
    public int skinId;
    int tempId;

    public GameObject star;

    public GameObject prefabCommon;
    [HideInInspector] public GameObject prefabBuyAblePlayer;

    public GameObject audioManagerPrefab;

    private Rect mainRect;

    private RectTransform instRT;
    private RectTransform shopRT;
    private RectTransform mainRT;

    private Transform instT;
    private Transform shopT;
    private Transform mainT;

    /// <summary>
    /// Start and end heights of the instructions slide; AnimateInstructions swaps them after each
    /// run so the next run plays backwards.
    /// </summary>
    public float instAnimStartY, instAnimEndY;
    private float shopAnimStartY, shopAnimEndY;

    private void Awake()
    {
        // A CommonScript prefab is only created when no instance exists yet, so its stored data is
        // not duplicated.
        if (CommonScript.instance == null)
        {
            Instantiate(prefabCommon);
        }

        audioManagerPrefab = Resources.Load("Prefabs/AudioManager") as GameObject;
        Instantiate(audioManagerPrefab, Vector3.zero, Quaternion.identity);
    }

    private void Start()
    {
        instRT = instructions.GetComponent<RectTransform>();
        shopRT = shop.GetComponent<RectTransform>();
        mainRT = main.GetComponent<RectTransform>();

        instT = instructions.GetComponent<Transform>();
        shopT = shop.GetComponent<Transform>();
        mainT = main.GetComponent<Transform>();

        // The main panel's height is the unit for every panel slide below.
        mainRect = mainRT.rect;

        // The shop moves from half a panel below to half a panel above; with a height of 1920 that
        // is -960 to 960, and AnimateShop negates both after each run.
        shopAnimStartY = -mainRect.height * 0.5f;
        shopAnimEndY = -shopAnimStartY;

        instAnimStartY = mainRect.height;
        // The instructions panel slides from one panel height above down to the centre.
        instAnimEndY = 0f;

        // Both panels are placed at their slide start values so the first animation starts where
        // they already are.
        instRT.localPosition = Vector3.up * mainRect.height;
        shopRT.localPosition = Vector3.down * mainRect.height * 0.5f;

        // The saved selection must be read before Init, which loads that level's stats.
        levelNum = CommonScript.i.currentSelectedLevel;

        Init();

        starCountTextMain.text = "" + CommonScript.i.starCounter;

        time = 0f;
        animationFinished = true;
        animationShopFinished = true;
        animationInstructionFinished = true;
        playerSkinActive = true;
        // With a 1080-pixel-wide screen the carousel stops are x = 540 (centre), 1620 (right) and
        // -540 (left), all at the screen's top edge height.
        centerPos = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height, 0f);
        rightPos = new Vector3(UnityEngine.Screen.width + centerPos.x, UnityEngine.Screen.height, 0f);
        leftPos = new Vector3(centerPos.x - UnityEngine.Screen.width, UnityEngine.Screen.height, 0f);

    }

    public void AnimateShop()
    {
        // The settings animator's show flag is held true while the shop opens and false while it
        // closes, and is set on every frame of the slide.
        Animator settingsAnime = settingsButton.GetComponent<Animator>();
        if (!shopIsShow)
        {
            settingsAnime.SetBool("show", true);
        }
        else
        {
            settingsAnime.SetBool("show", false);
        }

        animationShopFinished = false;
        // At twice the frame time the slide takes about half a second; Mathf.SmoothStep clamps its
        // t, so a last step past 1 lands exactly on the end value.
        timeShop += Time.deltaTime * 2f;
        shopRT.localPosition = new Vector3(shopRT.localPosition.x, Mathf.SmoothStep(shopAnimStartY, shopAnimEndY, timeShop), shopRT.localPosition.z);
        // The main panel is tied to the shop: with height 1920, shop y -960 puts main at 0 and
        // shop y 960 pushes main up to 1920, off screen.
        mainRT.localPosition = new Vector3(mainRT.localPosition.x, shopRT.localPosition.y + (mainRect.height * 0.5f), mainRT.localPosition.z);

        // On finishing, the endpoints are negated so the next call plays the slide backwards, and
        // shopIsShow records the new state.
        if (timeShop >= 1f)
        {
            shopAnimStartY *= -1f;
            shopAnimEndY *= -1f;
            animationShopFinished = true;
            shopIsShow = !shopIsShow;
            timeShop = 0f;
        }
    }

    public void AnimateInstructions()
    {
        animationInstructionFinished = false;

        // Same half-second smooth slide as the shop; the main panel stays one height below the
        // instructions, so instructions at 1920 leave main at 0, and instructions at 0 put main at
        // -1920.
        timeInst += Time.deltaTime * 2f;
        instRT.localPosition = new Vector3(instRT.localPosition.x, Mathf.SmoothStep(instAnimStartY, instAnimEndY, timeInst), instRT.localPosition.z);
        mainRT.localPosition = new Vector3(mainRT.localPosition.x, instRT.localPosition.y - mainRect.height, mainRT.localPosition.z);

        // Swapping start and end makes the next toggle slide the panel back up.
        if (timeInst >= 1f)
        {
            float tempY = instAnimStartY;
            instAnimStartY = instAnimEndY;
            instAnimEndY = tempY;

            animationInstructionFinished = true;

            timeInst = 0f;
        }
    }

    void Init()
    {
        LoadLevelStats(levelNum);
        LoadShopStats();
        // A stored value of 2 means muted and shows the mute icon, 1 hides it; any other value
        // leaves the icon as placed in the scene.
        if (CommonScript.i.music == 2)
        {
            musicMute.SetActive(true);
        }
        else if (CommonScript.i.music == 1)
        {
            musicMute.SetActive(false);
        }
        if (CommonScript.i.sound == 2)
        {
            soundMute.SetActive(true);
        }
        else if (CommonScript.i.sound == 1)
        {
            soundMute.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits only when the active scene is named "New Menu".
            if (SceneManager.GetActiveScene().name == "New Menu")
            {
                Debug.Log("Thanks for playing");
                Application.Quit();
            }
        }

        // While the carousel slides, the progress bar is held at width 0 and marked unfinished, so
        // when the slide ends it grows again for the newly loaded level.
        if (animationFinished == false)
        {
            levelProgressPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 65f);
            AnimateLevelChange(direction);
            animationLevelProgressFinished = false;
        }
        else
        {
            if (!animationLevelProgressFinished)
                AnimateLevelProgress();
        }

        // Shop and instruction slides advance independently of the carousel each frame.
        if (!animationShopFinished)
        {
            AnimateShop();
        }

        if (!animationInstructionFinished)
        {
            AnimateInstructions();
        }
    }

    IEnumerator LoadLevel()
    {
        // Uses the scene name stored for the selected level index.
        SceneManager.LoadScene(CommonScript.i.levelSceneName[levelNum]);

        yield return null;
    }

    public void AnimateLevelProgress()
    {
        timeA += Time.deltaTime;
        // Grows the bar from tempProgress to 530 × levelProgress over about one second; for
        // levelProgress 0.5 the bar ends 265 wide, and Vector2.Lerp clamps t past 1.
        levelProgressPanel.GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(new Vector2(tempProgress, 65f), new Vector2(530f * levelProgress, 65f), timeA);

        if (timeA >= 1f)
        {
            animationLevelProgressFinished = true;
            timeA = 0f;
        }
    }
    public void AnimateLevelChange(int dir)
    {
        // animationFinished is still true only on the first call from a level button, so the
        // incoming card is placed off screen on the side it enters from once, not every frame.
        if (animationFinished)
        {
            if (dir == 1)
                levelHolder[1].transform.position = rightPos;
            else if (dir == -1)
                levelHolder[1].transform.position = leftPos;
        }

        if (dir == 1)
        {
            animationFinished = false;
            time += Time.deltaTime;
            // Each frame lerps from the current position with a growing t, so the cards move fast
            // at first and slow down before time reaches 1.
            levelHolder[0].transform.position = Vector3.Lerp(levelHolder[0].transform.position, leftPos, time);
            levelHolder[1].transform.position = Vector3.Lerp(levelHolder[1].transform.position, centerPos, time);

            if (time >= 1f)
            {
                animationFinished = true;
                // After the slide, card 0 is put back in the centre and card 1 back off screen,
                // ready for the next change; animationFinished stops Update from calling again.
                levelHolder[0].transform.position = centerPos;
                levelHolder[1].transform.position = rightPos;
                time = 0f;
                direction = 0;
            }
        }
        else if (dir == -1)
        {
            animationFinished = false;
            time += Time.deltaTime;
            levelHolder[0].transform.position = Vector3.Lerp(levelHolder[0].transform.position, rightPos, time);
            levelHolder[1].transform.position = Vector3.Lerp(levelHolder[1].transform.position, centerPos, time);

            if (time >= 1f)
            {
                animationFinished = true;
                levelHolder[0].transform.position = centerPos;
                levelHolder[1].transform.position = leftPos;
                time = 0f;
                direction = 0;
            }
        }
    }
    public void Play()
    {
        AudioManager.instance.PlaySound("button_sound");
        // The chosen level index is also stored in PlayerPrefs under "currentLevel" before the
        // scene loads; Play does not wait for running animations.
        PlayerPrefs.SetInt("currentLevel", levelNum);
        StartCoroutine(LoadLevel());
    }

    public void Shop()
    {
        if (!animationFinished || !animationInstructionFinished || !animationShopFinished)
            return;
        AudioManager.instance.PlaySound("button_sound");
        AudioManager.instance.PlaySound("whoosh");

        // Refreshes the star count and fills the rows with player skins before starting the slide
        // that Update then drives.
        starCountText.text = "" + CommonScript.i.starCounter;
        SpawnMinionSkin();
        animationShopFinished = false;
    }

    public void ToggleSettings()
    {

        AudioManager.instance.PlaySound("button_sound");


        Animator settingsAnime = settingsButton.GetComponent<Animator>();

        if (settingsAnime.GetBool("show") == true)
        {
            settingsAnime.SetBool("show", false);
        }
        else if (settingsAnime.GetBool("show") == false)
        {
            settingsAnime.SetBool("show", true);
        }

        print("Settings");
    }

    public void ToggleMusic()
    {
        AudioManager.instance.PlaySound("button_sound");

        if (CommonScript.i.music == 1)
        {
            CommonScript.i.music = 2;
            musicMute.SetActive(true);
            AudioManager.instance.MuteAllMusic();
        }
        else
        {
            CommonScript.i.music = 1;
            musicMute.SetActive(false);
            AudioManager.instance.EnableAllMusic();
        }

        CommonScript.i.SaveSettings();

        print("Music");
    }

    public void ToggleSounds()
    {
        AudioManager.instance.PlaySound("button_sound");

        if (CommonScript.i.sound == 1)
        {
            soundMute.SetActive(true);
            CommonScript.i.sound = 2;
            AudioManager.instance.MuteAllSounds();
        }
        else
        {
            soundMute.SetActive(false);
            CommonScript.i.sound = 1;
            AudioManager.instance.EnableAllSounds();
        }

        CommonScript.i.SaveSettings();

        print("Sounds");
    }

    public void ToggleInfo()
    {
        if (!animationFinished || !animationInstructionFinished || !animationShopFinished)
            return;

        AudioManager.instance.PlaySound("button_sound");
        AudioManager.instance.PlaySound("whoosh");
        // Setting the flag is enough: Update runs AnimateInstructions until the slide completes,
        // whichever direction it is set to play.
        animationInstructionFinished = false;

    }

    public void LeftButton()
    {
        if (!animationFinished || !animationInstructionFinished || !animationShopFinished)
            return;

        AudioManager.instance.PlaySound("swoosh_prep_levelov");

        // Wraps left past the first level: 0 becomes 24 and the decrement below gives 23, the last
        // index.
        if (levelNum == 0)
        {
            levelNum = 24;
        }

        direction = -1;

        // This first call places the incoming card; Update continues the slide while
        // animationFinished is false.
        AnimateLevelChange(direction);

        levelNum--;

        LoadLevelStats(levelNum);

    }

    public void RightButton()
    {
        if (!animationFinished || !animationInstructionFinished || !animationShopFinished)
            return;
        AudioManager.instance.PlaySound("swoosh_prep_levelov");

        // Wraps right past the last level: 23 becomes -1 and the increment gives 0.
        if (levelNum == 23)
        {
            levelNum = -1;
        }
        direction = 1;

        AnimateLevelChange(direction);

        levelNum++;

        LoadLevelStats(levelNum);
        print("level++");
    }

    private void LoadLevelStats(int _levelNum)
    {
        // Each browse saves the selection immediately, so it survives leaving the menu.
        CommonScript.i.currentSelectedLevel = _levelNum;
        CommonScript.i.SaveSettings();

        // Indices are shown one-based: index 4 displays the localized "LEVEL" text followed by 5.
        levelNameText.text = LocalizationManager.i.GetText("LEVEL") + " " + (CommonScript.i.currentSelectedLevel + 1);
        levelNameText1.text = LocalizationManager.i.GetText("LEVEL") + " " + (CommonScript.i.currentSelectedLevel + 1);

        levelImageHolder.sprite = levelImage[_levelNum];

        // All stars are hidden first, then the first levelStarsUnlocked entries are shown, so that
        // count must not exceed the stars array length.
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }
        for (int i = 0; i < CommonScript.i.levelStarsUnlocked[_levelNum]; i++)
        {
            stars[i].SetActive(true);
        }
        levelProgress = CommonScript.i.levelProgress[_levelNum];
    }

    private void ChangeCurrentSkinImage()
    {
        // Status 2 marks the equipped skin; its sprite goes into the preview image.
        for (int i = 0; i < CommonScript.i.playerSkinStatus.Length; i++)
        {
            if (CommonScript.i.playerSkinStatus[i] == 2)
            {
                float width = playerSkins[i].rect.width;
                float height = playerSkins[i].rect.height;

                // The player preview is drawn at 1.5 times the sprite's size, so a 100 × 80 sprite
                // shows as 150 × 120; the rocket preview below uses 1.2.
                currentPlayerSkin.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width * 1.5f, height * 1.5f);
                currentPlayerSkin.transform.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

                currentPlayerSkin.sprite = playerSkins[i];
            }
            if (CommonScript.i.rocketSkinStatus[i] == 2)
            {
                float width = rocketSkins[i].rect.width;
                float height = rocketSkins[i].rect.height;

                currentRocketSkin.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width * 1.2f, height * 1.2f);
                currentRocketSkin.transform.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

                currentRocketSkin.sprite = rocketSkins[i];
            }

        }
    }

    private void LoadShopStats()
    {
        ChangeCurrentSkinImage();

        // Status 0 keeps the default frame with child 2 visible, status 1 hides child 2, status 2
        // also swaps in the highlight[1] frame.
        if (playerSkinActive)
        {
            for (int i = 0; i < CommonScript.i.playerSkinStatus.Length; i++)
            {
                // Every row is reset to the default look first, so a row whose status changed does
                // not keep its old frame.
                buyAblePlayer[i].transform.GetChild(0).GetComponent<Image>().sprite = highlight[0];
                buyAblePlayer[i].transform.GetChild(2).gameObject.SetActive(true);

                if (CommonScript.i.playerSkinStatus[i] == 1)
                {
                    buyAblePlayer[i].transform.GetChild(0).GetComponent<Image>().sprite = highlight[0];
                    buyAblePlayer[i].transform.GetChild(2).gameObject.SetActive(false);
                }
                else if (CommonScript.i.playerSkinStatus[i] == 2)
                {
                    buyAblePlayer[i].transform.GetChild(0).GetComponent<Image>().sprite = highlight[1];
                    buyAblePlayer[i].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < CommonScript.i.rocketSkinStatus.Length; i++)
            {
                buyAblePlayer[i].transform.GetChild(0).GetComponent<Image>().sprite = highlight[0];
                buyAblePlayer[i].transform.GetChild(2).gameObject.SetActive(true);

                if (CommonScript.i.rocketSkinStatus[i] == 1)
                {
                    buyAblePlayer[i].transform.GetChild(0).GetComponent<Image>().sprite = highlight[0];
                    buyAblePlayer[i].transform.GetChild(2).gameObject.SetActive(false);
                }
                else if (CommonScript.i.rocketSkinStatus[i] == 2)
                {
                    buyAblePlayer[i].transform.GetChild(0).GetComponent<Image>().sprite = highlight[1];
                    buyAblePlayer[i].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
        }
    }


    public void SpawnMinionSkin()
    {
        AudioManager.instance.PlaySound("button_sound");
        // The tab flag must be set before LoadShopStats, which reads it to choose the status list.
        playerSkinActive = true;
        LoadShopStats();
        rocketShopObject.transform.GetChild(0).gameObject.SetActive(false);
        playerShopObject.transform.GetChild(0).gameObject.SetActive(true);

        // Each row's icon is sized to its sprite's rect, so playerSkins needs at least as many
        // entries as there are rows.
        for (int i = 0; i < buyAblePlayer.Count; i++)
        {
            float width = playerSkins[i].rect.width;
            float height = playerSkins[i].rect.height;

            buyAblePlayer[i].transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            buyAblePlayer[i].transform.GetChild(1).GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            buyAblePlayer[i].transform.GetChild(1).GetComponent<Image>().sprite = playerSkins[i];
        }
    }
    public void SpawnRocketSkin()
    {
        AudioManager.instance.PlaySound("button_sound");
        playerSkinActive = false;
        LoadShopStats();
        playerShopObject.transform.GetChild(0).gameObject.SetActive(false);
        rocketShopObject.transform.GetChild(0).gameObject.SetActive(true);

        for (int i = 0; i < buyAblePlayer.Count; i++)
        {
            float width = rocketSkins[i].rect.width;
            float height = rocketSkins[i].rect.height;

            buyAblePlayer[i].transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            // Rocket icons are drawn at 0.8 scale, unlike player icons at 1.
            buyAblePlayer[i].transform.GetChild(1).GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
            buyAblePlayer[i].transform.GetChild(1).GetComponent<Image>().sprite = rocketSkins[i];
        }
    }

    public void TriggerSkinButton(int num)
    {
        // The row's frame animator is used for the refusal blink.
        Animator buyAbleAnime = buyAblePlayer[num].transform.GetChild(0).GetComponent<Animator>();

        if (playerSkinActive)
        {
            // An unowned skin whose price is at most the star count opens the purchase pop-up;
            // with price 30 and 30 stars this branch runs, not the refusal.
            if ((CommonScript.i.playerSkinStatus[num] == 0) && (CommonScript.i.playerSkinPrice[num] <= CommonScript.i.starCounter))
            {
                AudioManager.instance.PlaySound("button_sound");
                PopUpShow(num);
            }
            else if (CommonScript.i.playerSkinStatus[num] == 1)
            {
                AudioManager.instance.PlaySound("vyber_skinu_hologram2");
                UseSkin(num);
            }
            else if ((CommonScript.i.playerSkinStatus[num] == 0) && (CommonScript.i.playerSkinPrice[num] >= CommonScript.i.starCounter))
            {
                AudioManager.instance.PlaySound("odmietnutie");
                // The blink flag is flipped on each refusal, so every refused tap changes the
                // animator state.
                if (buyAbleAnime.GetBool("canBlink") == true)
                {
                    buyAbleAnime.SetBool("canBlink", false);
                }
                else if (buyAbleAnime.GetBool("canBlink") == false)
                {
                    buyAbleAnime.SetBool("canBlink", true);
                }
            }
        }
        else
        {
            if ((CommonScript.i.rocketSkinStatus[num] == 0) && (CommonScript.i.rocketSkinPrice[num] <= CommonScript.i.starCounter))
            {
                AudioManager.instance.PlaySound("button_sound");
                PopUpShow(num);
            }
            else if (CommonScript.i.rocketSkinStatus[num] == 1)
            {
                AudioManager.instance.PlaySound("vyber_skinu_hologram2");
                UseSkin(num);
            }
            else if ((CommonScript.i.rocketSkinStatus[num] == 0) && (CommonScript.i.rocketSkinPrice[num] >= CommonScript.i.starCounter))
            {
                AudioManager.instance.PlaySound("odmietnutie");
                if (buyAbleAnime.GetBool("canBlink") == true)
                {
                    buyAbleAnime.SetBool("canBlink", false);
                }
                else if (buyAbleAnime.GetBool("canBlink") == false)
                {
                    buyAbleAnime.SetBool("canBlink", true);
                }
            }
        }


        // The preview is refreshed whatever branch ran, including taps on the already equipped
        // skin, which change nothing else.
        ChangeCurrentSkinImage();
    }


    private void PopUpShow(int num)
    {
        // Both ids are stored for BuySkin, which runs later from the pop-up.
        skinId = num;
        tempId = num;
        if (playerSkinActive)
        {
            float width = playerSkins[num].rect.width;
            float height = playerSkins[num].rect.height;
            skinImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            skinImage.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            skinImage.sprite = playerSkins[num];
            skinPrice.text = LocalizationManager.i.GetText("BUY_FOR") + " " + CommonScript.i.playerSkinPrice[num] + " " + LocalizationManager.i.GetText("STARS");
        }
        else
        {
            float width = rocketSkins[num].rect.width;
            float height = rocketSkins[num].rect.height;
            skinImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            skinImage.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            skinImage.sprite = rocketSkins[num];
            skinPrice.text = LocalizationManager.i.GetText("BUY_FOR") + " " + CommonScript.i.rocketSkinPrice[num] + " " + LocalizationManager.i.GetText("STARS");
        }
        popUp.SetActive(true);
    }

    public void ClosePopUp()
    {
        AudioManager.instance.PlaySound("button_sound");
        popUp.SetActive(false);
    }

    public void BuySkin()
    {
        AudioManager.instance.PlaySound("pouzitie_hviezdiciek");
        // Depends on PopUpShow having set tempId and skinId, and on the tab not having changed
        // since.
        if (playerSkinActive)
        {
            // Stars drop by the skin's price, for example 120 − 50 leaves 70, and are saved right
            // away.
            CommonScript.i.starCounter -= CommonScript.i.playerSkinPrice[tempId];
            CommonScript.i.SaveStars();
            // The skin is first marked owned (1); UseSkin then equips it (2) and demotes the old
            // one.
            CommonScript.i.playerSkinStatus[tempId] = 1;
            CommonScript.i.SavePlayerSkins();
            UseSkin(skinId);
        }
        else
        {
            CommonScript.i.starCounter -= CommonScript.i.rocketSkinPrice[tempId];
            CommonScript.i.SaveStars();
            CommonScript.i.rocketSkinStatus[tempId] = 1;
            CommonScript.i.SavePlayerSkins();
            UseSkin(skinId);
        }

        starCountText.text = "" + CommonScript.i.starCounter;
        starCountTextMain.text = "" + CommonScript.i.starCounter;
        popUp.SetActive(false);
    }

    public void UseSkin(int num)
    {
        skinId = num;
        tempId = num;
        if (playerSkinActive)
        {
            // The current equipped index is read before the new one is marked 2, then demoted to
            // 1; demoting first means choosing the equipped skin again leaves it at 2.
            tempId = CommonScript.i.GetSelectedPlayerSkin();
            CommonScript.i.playerSkinStatus[CommonScript.i.GetSelectedPlayerSkin()] = 1;
            CommonScript.i.playerSkinStatus[skinId] = 2;
            // The old row loses its highlight and the new row gains it without rebuilding the
            // whole list.
            buyAblePlayer[tempId].transform.GetChild(0).GetComponent<Image>().sprite = highlight[0];
            buyAblePlayer[skinId].transform.GetChild(0).GetComponent<Image>().sprite = highlight[1];
            buyAblePlayer[skinId].transform.GetChild(2).gameObject.SetActive(false);
            CommonScript.i.SavePlayerSkins();
        }
        else
        {
            tempId = CommonScript.i.GetSelectedRocketSkin();
            CommonScript.i.rocketSkinStatus[CommonScript.i.GetSelectedRocketSkin()] = 1;
            CommonScript.i.rocketSkinStatus[skinId] = 2;
            buyAblePlayer[tempId].transform.GetChild(0).GetComponent<Image>().sprite = highlight[0];
            buyAblePlayer[skinId].transform.GetChild(0).GetComponent<Image>().sprite = highlight[1];
            buyAblePlayer[skinId].transform.GetChild(2).gameObject.SetActive(false);
            CommonScript.i.SavePlayerSkins();
        }
        ChangeCurrentSkinImage();
    }

    public void ChangeNoStop()
    {
        // Toggles a static flag on LevelController that outlives this scene.
        LevelController.noStop = !LevelController.noStop;
        Debug.Log(LevelController.noStop);
    }
}
