/*
 * Shows a two-page panel, instructions and about, that the player flips between with left and
 * right arrows, under a localized title. Each time the screen opens, BeforeAnimationShow resets it
 * to the instructions page through SetState, which snaps panels, arrows and title without
 * animation. Arrow clicks run SetStateAnim as a coroutine, which slides the shown page off one
 * side while the other page comes in from the opposite side, then records the new page in
 * currState. The whole screen enters and leaves on the right over 0.3 seconds, and back or close
 * returns to the main menu.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using TMPro;
using SmartLocalization;

public class ScreenInstructions : Screen
{
        //rect square instructions
        [SerializeField] 
        private RectTransform rectInstructions;

        //rect square about us
        [SerializeField] 
        private RectTransform rectAbout;

        //arrows from indication current info
        [SerializeField]
        private RectTransform arrowLeft;

        //arrows from indication current info
        [SerializeField]
        private RectTransform arrowRight;

        //text title
        [SerializeField]
        private TextMeshPro textTitle;

        //curr state
        private State currState;

        /// <summary>
        /// Which page is showing; SetState sets it at once, SetStateAnim only after its slide ends.
        /// </summary>
        enum State
        {
            instructions,
            about
        };

        protected override void BeforeAnimationShow()
        {
            imgSplash.color = Util.SetAlphaColor(imgSplash,0.6f);
            // Always reopens on the instructions page, whichever page was showing when the screen
            // was left.
            SetState(State.instructions);
        }

        void SetState(State state)
        {
            currState = state;

            switch (currState)
            {
                case State.instructions:

                    arrowLeft.gameObject.SetActive(false);
                    arrowRight.gameObject.SetActive(true);

                    rectInstructions.gameObject.SetActive(true);
                    // The instructions panel may still sit at x = -2000 after SetStateAnim slid it
                    // out, so its x is put back to 0 here while y is kept.
                    rectInstructions.anchoredPosition = new Vector2(0,rectInstructions.anchoredPosition.y);

                    rectAbout.gameObject.SetActive(false);

                    textTitle.text = LanguageManager.Instance.GetTextValue("Menu.Instructions.Title");

                    break;

                case State.about: 

                    arrowLeft.gameObject.SetActive(true);
                    arrowRight.gameObject.SetActive(false);

                    rectInstructions.gameObject.SetActive(false);
                    rectAbout.gameObject.SetActive(true);

                    textTitle.text = LanguageManager.Instance.GetTextValue("Menu.AboutUs");

                    break;
            }
        }

        /// <summary>
        /// Picks the slide from the current page, not from nextState, so a click always moves to
        /// the other page. currState only changes once the slide ends, to the page it brought in,
        /// so a second click during the 0.3 second slide starts the same slide again.
        /// </summary>
        IEnumerator SetStateAnim(State nextState)
        {
            switch (currState)
            {
                case State.instructions: 
                    
                    // The about panel is turned on and parked at x = 2000, off to the right, so it
                    // and the instructions panel heading to -2000 both move left over the same 0.3
                    // seconds.
                    rectAbout.gameObject.SetActive(true);
                    textTitle.text = LanguageManager.Instance.GetTextValue("Menu.AboutUs");

                    rectAbout.anchoredPosition = new Vector2(2000,rectAbout.anchoredPosition.y);

                    // Not awaited: it runs alongside the about slide below, which has the same
                    // duration.
                    rectInstructions.DOAnchorPosX(-2000,0.3f);

                    arrowRight.gameObject.SetActive(false);
                    arrowLeft.gameObject.SetActive(true);

                    // Waiting on the incoming slide keeps the outgoing panel active until it is
                    // fully off screen; only then is it hidden and currState changed.
                    yield return rectAbout.DOAnchorPosX(0,0.3f).WaitForCompletion();
                    rectInstructions.gameObject.SetActive(false);
                    currState = State.about;

                    break;
  
                case State.about: 

                    // Mirror of the first case: about slides out to the right while instructions
                    // comes back in from x = -2000, where it was left.
                    rectAbout.DOAnchorPosX(2000,0.3f);
                    
                    rectInstructions.gameObject.SetActive(true);
                    textTitle.text = LanguageManager.Instance.GetTextValue("Menu.Instructions.Title");

                    rectInstructions.anchoredPosition = new Vector2(-2000,rectInstructions.anchoredPosition.y);

                    arrowRight.gameObject.SetActive(true);
                    arrowLeft.gameObject.SetActive(false);

                    yield return rectInstructions.DOAnchorPosX(0,0.3f).WaitForCompletion();
                    rectAbout.gameObject.SetActive(false);
                    currState = State.instructions;

                    break; 
            }
        }

        protected override IEnumerator AnimationShow()
        {            
            if(!bg.gameObject.activeInHierarchy)
            {
                bg.gameObject.SetActive(true);
                // The shared background only slides in when it is not already active, so moving
                // between menu screens slides just this panel.
                bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000,bg.GetComponent<RectTransform>().anchoredPosition.y);
                bg.GetComponent<RectTransform>().DOAnchorPosX(0,0.3f);
            }

            GetComponent<RectTransform>().anchoredPosition = new Vector2(2000,GetComponent<RectTransform>().anchoredPosition.y);
            // The coroutine ends only when the panel reaches x = 0, so the steps after
            // AnimationShow wait for the slide.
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

        public void OnLeftArrowClick()
        {
            sounds.PlaySounds(sounds.soundAnimSmall);
            StartCoroutine(SetStateAnim(State.instructions));
        }

        public void OnRightArrowClick()
        {
            sounds.PlaySounds(sounds.soundAnimSmall);
            StartCoroutine(SetStateAnim(State.about));
        }
}
