/*
 * Splash screen that fades its image in, waits about a second, then hands over to the main menu,
 * leaving the image at the 0.6 alpha that the menu screens also set.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSplash : Screen
{

    #region Private_Fields
    private float timer;
    #endregion

    #region Screen
    protected override void AfterAnimationHide()
    {

    }

    protected override IEnumerator AnimationHide()
    {
        // The fade to 0.6 is started but not awaited.
        this.imgSplash.DOFade(0.6f, 0.4f);
        yield return null;
    }

    protected override IEnumerator AnimationShow()
    {
        yield return this.imgSplash.DOFade(1, 0.4f).WaitForCompletion();
    }

    protected override void BeforeAnimationShow()
    {
        this.timer = 0;
        // Hides the background so the menu screens can slide it in.
        this.bg.gameObject.SetActive(false);
        this.imgSplash.color = Util.SetAlphaColor(this.imgSplash, 0);
    }

    protected override void OnBackPressed()
    {

    }

    private void Update()
    {
        this.timer += Time.deltaTime;
        // Fires once after one second: the timer starts again, and the splash has hidden before it
        // passes one second again.
        if (this.timer > 1)
        {
            this.timer = 0;
            this.manager.changeScreen(ScreenManager.ScreenType.MainMenu);
        }
    }
    #endregion
}
