/*
 * Lets the player pick the game language and marks the chosen one by showing one image out of
 * imgsSelectors. On opening, BeforeAnimationShow marks the stored language without a sound; button
 * clicks go through SetLanguage, which adds a click sound. A new choice is both saved to the
 * player data and applied through SmartLocalization's LanguageManager.
 */
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ScreenLanguages : Screen
{
    /// <summary>
    /// Image i must match the index SetLanguageWoSound gives: en 0, de 1, es 2, fr 3, it 4, pt 5.
    /// </summary>
    public Image[] imgsSelectors;           //to indicate selected 

    protected override void BeforeAnimationShow()
    {
        imgSplash.color = Util.SetAlphaColor(imgSplash,0.6f);
        this.SetLanguageWoSound(DataController.PlayerData.GetLanguage());
    }

    protected override IEnumerator AnimationShow()
    {            
        if(!bg.gameObject.activeInHierarchy)
        {
            bg.gameObject.SetActive(true);
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000,bg.GetComponent<RectTransform>().anchoredPosition.y);
            bg.GetComponent<RectTransform>().DOAnchorPosX(0,0.3f);
        }

        GetComponent<RectTransform>().anchoredPosition = new Vector2(2000,GetComponent<RectTransform>().anchoredPosition.y);
        yield return GetComponent<RectTransform>().DOAnchorPosX(0,0.3f).WaitForCompletion();
    }

    protected override IEnumerator AnimationHide()
    {
        sounds.PlaySounds(sounds.soundAnimOut);
        yield return GetComponent<RectTransform>().DOAnchorPosX(2000,0.3f).WaitForCompletion();
    }

    protected override void AfterAnimationHide()
    {

    }

    protected override void OnBackPressed()
    {
        manager.changeScreen(ScreenManager.ScreenType.MainMenu);
    }

    public void OnXPressed()
    {
        this.OnBackPressed();
    }

    public void SetLanguageWoSound(string langcode)
    {
        // Any other code matches no branch, so the current selector stays shown, yet the code
        // below still saves and applies it.
        if(langcode == "en")
        {
            SetSelector(0);
        }
        else if(langcode == "de")
        {
            SetSelector(1);
        }
        else if(langcode == "es")
        {
            SetSelector(2);
        }
        else if(langcode == "fr")
        {
            SetSelector(3);
        }
        else if(langcode == "it")
        {
            SetSelector(4);
        }
        else if(langcode == "pt")
        {
            SetSelector(5);
        }

        // On opening, the stored code is passed in, so nothing is saved or reloaded; picking de
        // while en is stored writes de and changes the language.
        if(DataController.PlayerData.GetLanguage() != langcode)
        {
            DataController.PlayerData.SetLanguage(langcode);
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(langcode);
        }
    }

    public void SetLanguage(string langcode)
    {
        sounds.PlaySounds(sounds.soundButton);
        SetLanguageWoSound(langcode);
    }

    /// <summary>
    /// Shows only the image at index and hides the rest; an index outside the array hides them all.
    /// </summary>
    void SetSelector(int index)
    {
        for(int i = 0; i < imgsSelectors.Length; i++)
        {
            if(index == i)
            {
                imgsSelectors[i].gameObject.SetActive(true);
            }
            else
            {
                imgsSelectors[i].gameObject.SetActive(false);
            }
        }
    }
}
