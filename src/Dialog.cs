using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the level dialogs. Show turns the dialog and its black backdrop on, fades the backdrop
/// in and slides the panel from hidePos to the centre; Escape calls OnBackPressed, as on a menu
/// Screen. The scene gives: rect (the sliding panel), hidePos (its anchored position when hidden),
/// imgBlackBg (the backdrop Image, outside the dialog object) and controller (the LevelController).
/// </summary>
public abstract class Dialog : MonoBehaviour
{
    [SerializeField] protected RectTransform rect;
    [SerializeField] protected Vector2 hidePos;
    [SerializeField] protected Image imgBlackBg;
    [SerializeField] protected LevelController controller;

    protected abstract void OnBackPressed();

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        imgBlackBg.gameObject.SetActive(true);
        imgBlackBg.color = Util.SetAlphaColor(imgBlackBg, 0);
        // The backdrop only dims the level behind the dialog.
        imgBlackBg.DOFade(0.7f, 0.2f);
        rect.anchoredPosition = hidePos;
        rect.DOAnchorPos(Vector2.zero, 0.3f).SetEase(Ease.OutBack);
    }
}
