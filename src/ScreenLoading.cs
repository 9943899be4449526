/*
 * Slides a loading panel in from the right, then starts loading the scene named testLevel
 * asynchronously. While the screen is active, Update rebuilds the localized loading text each
 * frame with a cycling row of dots, and back does nothing.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using SmartLocalization;

public class ScreenLoading : Screen
{
    [SerializeField] 
    private TextMeshProUGUI text;

    private float counter;

    protected override void BeforeAnimationShow()
    {
        imgSplash.color = Util.SetAlphaColor(imgSplash,0.6f);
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

        // Kills all DOTween tweens before LoadSceneAsync, which by default replaces the current
        // scene and its objects.
        DOTween.Clear();

        SceneManager.LoadSceneAsync("testLevel"); 
    }

    void Update()
    {
        // Dots come from counter alone: at 0.8 seconds one dot, at 1.5 two, at 2.2 three; past 2.8
        // counter returns to 0 and the next frame shows none.
        counter += Time.deltaTime;

        //set loading text
        text.text = LanguageManager.Instance.GetTextValue("Menu.Loading");

        if(counter > 0.7f)
        {
            text.text += ".";
        }
        if(counter > 1.4f)
        {
            text.text += ".";
        }
        if(counter > 2.1f)
        {
            text.text += ".";
        }
        if(counter > 2.8f)
        {
            counter = 0;
        }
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

    }
}
