/*
 * Runs the main menu: it shows sound and music on/off icons from the player data, opens the other
 * screens through the screen manager, and quits the application on back. The menu leaves to the
 * left and, when the background is already showing, comes back from the left, while the screens it
 * opens enter from the right. Once shown it pulses the play button in an endless yoyo loop, which
 * AnimationHide stops before the menu slides out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;




public class ScreenMenu : Screen
{
    [SerializeField] 
    private Image imgSounds;

    [SerializeField] 
    private Image imgMusic;

    [SerializeField] 
    private Sprite[] sprButtons;       //0 - ON, 1 - OFF

    [SerializeField] 
    private RectTransform btnPlay;

    /// <summary>
    /// Holds the play-button pulse so AnimationHide can kill it; it stays null until the first show
    /// finishes.
    /// </summary>
    private Tweener tw;

    protected override void BeforeAnimationShow()
    {
        //set sounds sprite
        if(DataController.PlayerData.IsSounds())
        {
            imgSounds.sprite = sprButtons[0];
        }
        else
        {
            imgSounds.sprite = sprButtons[1];
        }
        //set music sprite
        if(DataController.PlayerData.IsMusic())
        {
            imgMusic.sprite = sprButtons[0];
        }
        else
        {
            imgMusic.sprite = sprButtons[1];
        }
        
        imgSplash.color = Util.SetAlphaColor(imgSplash,0.6f);
    }

    protected override IEnumerator AnimationShow()
    {            
        // With the background inactive, background and menu both slide in from x = 2000; otherwise
        // the menu returns from x = -2000, where AnimationHide left it.
        if(!bg.gameObject.activeInHierarchy)
        {
            bg.gameObject.SetActive(true);
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000,bg.GetComponent<RectTransform>().anchoredPosition.y);
            bg.GetComponent<RectTransform>().DOAnchorPosX(0,0.3f);

            GetComponent<RectTransform>().anchoredPosition = new Vector2(2000,GetComponent<RectTransform>().anchoredPosition.y);
            yield return GetComponent<RectTransform>().DOAnchorPosX(0,0.3f).WaitForCompletion();
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-2000,GetComponent<RectTransform>().anchoredPosition.y);
            yield return GetComponent<RectTransform>().DOAnchorPosX(0,0.3f).WaitForCompletion();
        }

        //animations!
        tw = btnPlay.DOScale(1.035f,0.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    protected override IEnumerator AnimationHide()
    {
        // Scale is reset to 1 before the tween is killed, so the button does not stay at whatever
        // size between 1 and 1.035 the yoyo had reached.
        btnPlay.localScale = Vector3.one;
        if(tw != null && tw.IsPlaying())
        {
            tw.Kill();
        }
        sounds.PlaySounds(sounds.soundAnimIn);
        yield return GetComponent<RectTransform>().DOAnchorPosX(-2000,0.3f).WaitForCompletion();
    }

    protected override void AfterAnimationHide()
    {

    }

    protected override void OnBackPressed()
    {
        sounds.PlaySounds(sounds.soundButton);
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }

    public void OnPlayPressed()
    {
        manager.changeScreen(ScreenManager.ScreenType.LevelSelection);
    }

    public void OnXPressed()
    {
        this.OnBackPressed();
    }

    public void OnInstructionsPressed()
    {
        manager.changeScreen(ScreenManager.ScreenType.Instructions);
    }

    public void OnLanguagesPresed()
    {
        manager.changeScreen(ScreenManager.ScreenType.Languages);
    }

    public void OnAvatarPressed()
    {
        manager.changeScreen(ScreenManager.ScreenType.SelectAvatar);
    }

    public void OnSoundsClicked()
    {
        sounds.PlaySounds(sounds.soundButton);
        DataController.PlayerData.ToggleSounds();

        if(DataController.PlayerData.IsSounds())
        {
            imgSounds.sprite = sprButtons[0];
        }
        else
        {
            imgSounds.sprite = sprButtons[1];
        }
    }

    public void OnMusicClicked()
    {
        sounds.PlaySounds(sounds.soundButton);
        // The toggle comes first so IsMusic reads the new value; turning music on also starts
        // playback and turning it off stops it, while the sounds toggle only swaps its icon.
        DataController.PlayerData.ToggleMusic();

        if(DataController.PlayerData.IsMusic())
        {
            imgMusic.sprite = sprButtons[0];
            sounds.PlayMusic();
        }
        else
        {
            imgMusic.sprite = sprButtons[1];
            sounds.StopMusic();
        }
    }
}
