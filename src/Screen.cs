/*
 * Base for each menu screen that ScreenManager switches between. Subclasses supply the show and
 * hide animations, a hook before showing and after hiding, and the back-key response; Show and
 * Hide run these in a fixed order around activating and deactivating the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class Screen : MonoBehaviour {

    [SerializeField] private ScreenManager.ScreenType Type;
    [SerializeField] protected ScreenManager manager;
    [SerializeField] protected Image bg;
    [SerializeField] protected Image imgSplash;
    [SerializeField] protected MenuAudioController sounds;

    public ScreenManager.ScreenType getScreenType() {
        return Type;
    }

    protected abstract IEnumerator AnimationShow();

    protected abstract IEnumerator AnimationHide();

    protected abstract void BeforeAnimationShow();

    protected abstract void AfterAnimationHide();

    protected abstract void OnBackPressed();

    /// <summary>
    /// Unity calls Update only while the object is active, so only showing screens react to Escape.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    /// <summary>
    /// The object must be active before coroutines can run on it; music starts only when not
    /// already playing.
    /// </summary>
    public virtual IEnumerator Show() {
        gameObject.SetActive(true);
        if(!sounds.IsMusicPlaying())
            sounds.PlayMusic();

        BeforeAnimationShow();

        yield return StartCoroutine(AnimationShow());
    }

    /// <summary>
    /// The screen stays active until its hide animation and cleanup finish, then is switched off.
    /// </summary>
    public virtual IEnumerator Hide() {
        yield return StartCoroutine(AnimationHide());

        AfterAnimationHide();

        gameObject.SetActive(false);
    }
}
