/*
 * Screen where the player picks an avatar or a ship, each listed in its own AvatarSetter panel
 * beside a large preview of the selected item. Showing the screen puts it in Avatar state with the
 * saved avatar; the left and right arrows run AnimChangeState, which slides one panel out, slides
 * the other in and flips the state. Clicking an owned item makes it current at once, while a
 * locked one shows a price of 1 coin and a pulsing buy button; OnBuyPressed then spends the coin,
 * unlocks the item and makes it current. selectedIndex and currState tell every handler which
 * panel and item are meant.
 */
using DG.Tweening;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSelectAvatar : Screen
{
    private enum State
    {
        Avatar = 0,
        Ship = 1
    };

    #region Private_Fields
    [SerializeField]
    private AvatarSetter avatars;
    [SerializeField]
    private AvatarSetter ships;
    [SerializeField]
    private Image imgSelected;
    [SerializeField]
    private Image selectedCoin;
    [SerializeField]
    private TextMeshPro selectedPrice;
    [SerializeField]
    private TextMeshPro totalCoinsCount;
    [SerializeField]
    private TextMeshPro textTitle;
    [SerializeField]
    private RectTransform rectBuyBtn;

    /// <summary>
    /// Cached in Awake from the two panels; moved and toggled during state changes.
    /// </summary>
    private RectTransform rectAvatars;
    private RectTransform rectShips;
    /// <summary>
    /// Index of the item in the active panel; reset to the saved current item whenever the panel
    /// changes.
    /// </summary>
    private int selectedIndex;
    private State currState;
    /// <summary>
    /// Set while AnimChangeState runs; arrow presses during a slide start a coroutine that does
    /// nothing.
    /// </summary>
    private bool animInProgress;

    /// <summary>
    /// Looping pulse on the buy button; kept so it can be killed when the button hides.
    /// </summary>
    private Tweener tw;
    #endregion

    #region Monobehaviour
    void Awake()
    {
        this.rectAvatars = this.avatars.GetComponent<RectTransform>();
        this.rectShips = this.ships.GetComponent<RectTransform>();
    }
    #endregion

    #region Screen
    protected override void BeforeAnimationShow()
    {
        // The splash image stays dimmed to 0.6 alpha behind this screen.
        this.imgSplash.color = Util.SetAlphaColor(this.imgSplash, 0.6f);
        this.animInProgress = false;
        // Always opens on the avatar panel, without a slide.
        this.SetState(State.Avatar);
        this.totalCoinsCount.text = DataController.PlayerData.GetCoinsCount().ToString();
    }

    protected override IEnumerator AnimationShow()
    {
        // The background slides in only when it isn't already showing, e.g. after the splash
        // screen turned it off; otherwise only this screen moves.
        if (!this.bg.gameObject.activeInHierarchy)
        {
            this.bg.gameObject.SetActive(true);
            this.bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000f, this.bg.GetComponent<RectTransform>().anchoredPosition.y);
            this.bg.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f);
        }
        // Starts 2000 units to the right and slides to 0 in 0.3 seconds; the coroutine ends when
        // the slide completes.
        this.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000f, this.transform.GetComponent<RectTransform>().anchoredPosition.y);
        yield return this.transform.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f).WaitForCompletion();
    }

    protected override IEnumerator AnimationHide()
    {
        this.sounds.PlaySounds(this.sounds.soundAnimOut);
        // Slides back out to the right; the background stays where it is.
        yield return this.transform.GetComponent<RectTransform>().DOAnchorPosX(2000f, 0.3f).WaitForCompletion();
    }

    protected override void AfterAnimationHide()
    {
    }

    protected override void OnBackPressed()
    {
        this.manager.changeScreen(ScreenManager.ScreenType.MainMenu);
    }
    #endregion

    #region Public
    public void OnXPressed()
    {
        this.OnBackPressed();
    }

    public void OnLeftPressed()
    {
        this.sounds.PlaySounds(this.sounds.soundAnimSmall);
        if (this.currState == State.Avatar)
        {
            // Both arrows switch to the other panel; the bool only picks the slide direction.
            StartCoroutine(this.AnimChangeState(State.Ship, true));
        }
        else
        {
            StartCoroutine(this.AnimChangeState(State.Avatar, true));
        }
    }

    public void OnRightPressed()
    {
        this.sounds.PlaySounds(this.sounds.soundAnimSmall);
        if (this.currState == State.Avatar)
        {
            StartCoroutine(this.AnimChangeState(State.Ship, false));
        }
        else
        {
            StartCoroutine(this.AnimChangeState(State.Avatar, false));
        }
    }

    /// <summary>
    /// The index refers to the active panel; the preview takes that item's sprite at native size,
    /// and the rest depends on whether the item is unlocked.
    /// </summary>
    public void OnItemClicked(int index)
    {
        this.sounds.PlaySounds(this.sounds.soundButton);
        this.selectedIndex = index;
        if (this.currState == State.Avatar)
        {
            this.imgSelected.sprite = this.avatars.GetItemImage(this.selectedIndex);
            this.imgSelected.SetNativeSize();
            if (this.avatars.GetIsOpen(this.selectedIndex))
            {
                // Owned item: preview centered and full white, no coin or buy button, and saved as
                // the current avatar straight away.
                this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
                this.selectedCoin.gameObject.SetActive(false);

                this.StopAnimateBuy();
                this.rectBuyBtn.gameObject.SetActive(false);

                this.imgSelected.color = Color.white;
                this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 1);
                DataController.PlayerData.SetCurrentAvatar(this.selectedIndex);
            }
            else
            {
                // The pulse is created only when the button was off, so clicking several locked
                // items in a row doesn't stack looping tweens.
                if (!this.rectBuyBtn.gameObject.activeSelf)
                {
                    this.rectBuyBtn.gameObject.SetActive(true);
                    this.tw = rectBuyBtn.DOScale(1.025f, 0.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
                }
                // Locked item: preview moved 120 units left and tinted blue at 0.6 alpha while the
                // coin and price show.
                this.imgSelected.rectTransform.anchoredPosition = new Vector2(-120f, this.imgSelected.rectTransform.anchoredPosition.y);
                this.imgSelected.color = Color.blue;
                this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 0.6f);
                this.selectedCoin.gameObject.SetActive(true);
                // Every locked item costs 1 coin; OnBuyPressed checks and subtracts the same
                // amount.
                this.selectedPrice.text = "1";
            }
        }
        else if (this.currState == State.Ship)
        {
            // Same handling as for avatars, but with the ships panel and the saved ship.
            this.imgSelected.sprite = this.ships.GetItemImage(this.selectedIndex);
            this.imgSelected.SetNativeSize();
            if (this.ships.GetIsOpen(this.selectedIndex))
            {
                this.StopAnimateBuy();
                this.rectBuyBtn.gameObject.SetActive(false);

                this.imgSelected.color = Color.white;
                this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 1);
                this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
                this.selectedCoin.gameObject.SetActive(false);
                DataController.PlayerData.SetCurrentShip(this.selectedIndex);
            }
            else
            {
                if (!this.rectBuyBtn.gameObject.activeSelf)
                {
                    this.rectBuyBtn.gameObject.SetActive(true);
                    this.tw = rectBuyBtn.DOScale(1.025f, 0.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
                }
                this.imgSelected.color = Color.blue;
                this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 0.6f);
                this.imgSelected.rectTransform.anchoredPosition = new Vector2(-120f, this.imgSelected.rectTransform.anchoredPosition.y);
                this.selectedCoin.gameObject.SetActive(true);
                this.selectedPrice.text = "1";
            }
        }
    }

    public void OnBuyPressed()
    {
        // Buying needs at least 1 coin; with fewer, only the button sound plays and nothing
        // changes.
        if (DataController.PlayerData.GetCoinsCount() >= 1)
        {
            this.sounds.PlaySounds(this.sounds.soundCoin);
            if (this.currState == State.Avatar)
            {
                // Unlocks in the player data, charges the coin, calls the panel's Buy for the same
                // index and makes the item current.
                DataController.PlayerData.UnlockAvatar(this.selectedIndex);
                DataController.PlayerData.SubtractCoins(1);
                this.avatars.Buy(this.selectedIndex);
                DataController.PlayerData.SetCurrentAvatar(this.selectedIndex);
            }
            else if (this.currState == State.Ship)
            {
                DataController.PlayerData.UnlockShip(this.selectedIndex);
                DataController.PlayerData.SubtractCoins(1);
                this.ships.Buy(this.selectedIndex);
                DataController.PlayerData.SetCurrentShip(this.selectedIndex);
            }

            // Returns the preview to the owned look: no buy button, centered, full white, coin
            // hidden.
            this.StopAnimateBuy();
            this.rectBuyBtn.gameObject.SetActive(false);

            this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
            this.imgSelected.color = Color.white;
            this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 1);
            this.selectedCoin.gameObject.SetActive(false);

            // Shows the balance after the subtraction.
            this.totalCoinsCount.text = DataController.PlayerData.GetCoinsCount().ToString();
        }
        else
        {
            this.sounds.PlaySounds(this.sounds.soundButton);
        }
    }
    #endregion
    #region Private

    /// <summary>
    /// Slides the active panel off by 2000 units while the other enters from the opposite side:
    /// with left the outgoing panel goes to -2000 and the incoming one starts at +2000. The branch
    /// is chosen by currState, and next becomes currState only after the incoming slide completes.
    /// </summary>
    private IEnumerator AnimChangeState(State next, bool left)
    {
        // Runs only when no slide is in progress; a call during one ends at once.
        if (!this.animInProgress)
        {
            this.animInProgress = true;
            if (this.currState == State.Avatar)
            {
                float anim = 2000f;
                if (left)
                {
                    anim *= -1;
                }
                // Kills the pulse, then shrinks the coin and buy button to 0 and fades the preview
                // out over 0.2 seconds while the panels move.
                this.StopAnimateBuy();
                this.rectAvatars.DOAnchorPosX(anim, 0.3f);
                this.rectShips.gameObject.SetActive(true);
                this.rectShips.anchoredPosition = new Vector2(anim * -1, 0);
                this.imgSelected.DOFade(0, 0.2f);
                if (this.selectedCoin.gameObject.activeSelf)
                {
                    this.selectedCoin.rectTransform.DOScale(0f, 0.2f);
                }
                if (this.rectBuyBtn.gameObject.activeSelf)
                {
                    this.rectBuyBtn.DOScale(0, 0.2f);
                }

                // Prepares the ships panel and sets the title from the localization key before the
                // panel slides in.
                this.ships.Init();
                this.textTitle.text = LanguageManager.Instance.GetTextValue("Menu.SelectShip");

                // Waits 0.3 seconds for the ships panel to reach 0, then hides the avatars panel.
                yield return this.rectShips.DOAnchorPosX(0, 0.3f).WaitForCompletion();
                this.rectAvatars.gameObject.SetActive(false);
                this.currState = next;

                // The preview switches to the saved ship; coin and button scales go back to 1
                // because they were shrunk to 0, and both stay hidden until an item is clicked.
                this.selectedIndex = DataController.PlayerData.CurrShip;
                this.imgSelected.sprite = this.ships.GetItemImage(this.selectedIndex);
                this.selectedCoin.rectTransform.localScale = Vector3.one;
                this.rectBuyBtn.localScale = Vector3.one;
                this.selectedCoin.gameObject.SetActive(false);

                this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
                this.imgSelected.SetNativeSize();
                this.imgSelected.color = Color.white;
                this.imgSelected.DOFade(1, 0.2f);
                this.rectBuyBtn.gameObject.SetActive(false);

            }
            else if (this.currState == State.Ship)
            {
                // Mirror of the branch above, going from ships back to avatars.
                float anim = 2000f;
                if (left)
                {
                    anim *= -1;
                }
                this.StopAnimateBuy();
                this.rectShips.DOAnchorPosX(anim, 0.3f);
                this.rectAvatars.gameObject.SetActive(true);
                this.rectAvatars.anchoredPosition = new Vector2(anim * -1, 0);
                this.imgSelected.DOFade(0, 0.2f);
                if (this.selectedCoin.gameObject.activeSelf)
                {
                    this.selectedCoin.rectTransform.DOScale(0f, 0.2f);
                }
                if (this.rectBuyBtn.gameObject.activeSelf)
                {
                    this.rectBuyBtn.DOScale(0, 0.2f);
                }

                this.avatars.Init();
                this.textTitle.text = LanguageManager.Instance.GetTextValue("Menu.SelectAvatar");

                yield return this.rectAvatars.DOAnchorPosX(0, 0.3f).WaitForCompletion();
                this.rectShips.gameObject.SetActive(false);
                this.currState = next;

                this.selectedIndex = DataController.PlayerData.CurrAvatar;
                this.imgSelected.sprite = this.avatars.GetItemImage(this.selectedIndex);
                this.selectedCoin.rectTransform.localScale = Vector3.one;
                this.rectBuyBtn.localScale = Vector3.one;
                this.selectedCoin.gameObject.SetActive(false);

                this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
                this.imgSelected.SetNativeSize();
                this.imgSelected.color = Color.white;
                this.imgSelected.DOFade(1, 0.2f);
                this.rectBuyBtn.gameObject.SetActive(false);

            }
            // Cleared only after the whole switch, so the arrows work again.
            this.animInProgress = false;
        }
    }


    /// <summary>
    /// Kills the pulse, which is made anew when the button turns on again; scale is reset so the
    /// button is not left mid-pulse.
    /// </summary>
    private void StopAnimateBuy()
    {
        this.rectBuyBtn.localScale = Vector3.one;
        if (this.tw != null && this.tw.IsPlaying())
        {
            this.tw.Kill();
        }
    }

    /// <summary>
    /// Switches panels at once, without sliding: the chosen panel sits at 0 and the other is
    /// hidden, the preview shows the saved item and fades in from alpha 0 over 0.2 seconds, and the
    /// buy button is hidden.
    /// </summary>
    private void SetState(State s)
    {
        this.currState = s;
        if (this.currState == State.Avatar)
        {
            this.rectAvatars.gameObject.SetActive(true);
            this.rectAvatars.anchoredPosition = Vector2.zero;
            this.rectShips.gameObject.SetActive(false);
            this.avatars.Init();
            this.selectedIndex = DataController.PlayerData.CurrAvatar;
            this.imgSelected.sprite = this.avatars.GetItemImage(this.selectedIndex);
            this.selectedCoin.gameObject.SetActive(false);
            this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
            this.imgSelected.color = Color.white;
            this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 0f);
            this.imgSelected.DOFade(1, 0.2f);
            this.StopAnimateBuy();
            this.rectBuyBtn.gameObject.SetActive(false);
            this.imgSelected.SetNativeSize();
            this.textTitle.text = LanguageManager.Instance.GetTextValue("Menu.SelectAvatar");
        }
        else if (this.currState == State.Ship)
        {
            this.rectAvatars.gameObject.SetActive(false);
            this.rectShips.gameObject.SetActive(true);
            this.rectShips.anchoredPosition = Vector2.zero;
            this.ships.Init();
            this.selectedIndex = DataController.PlayerData.CurrShip;
            this.imgSelected.sprite = this.ships.GetItemImage(this.selectedIndex);
            this.selectedCoin.gameObject.SetActive(false);
            this.imgSelected.rectTransform.anchoredPosition = new Vector2(0, this.imgSelected.rectTransform.anchoredPosition.y);
            this.imgSelected.color = Color.white;
            this.imgSelected.color = Util.SetAlphaColor(this.imgSelected, 0f);
            this.imgSelected.DOFade(1, 0.2f);
            this.StopAnimateBuy();
            this.rectBuyBtn.gameObject.SetActive(false);
            this.imgSelected.SetNativeSize();
            this.textTitle.text = LanguageManager.Instance.GetTextValue("Menu.SelectShip");
        }
    }
    #endregion
}
