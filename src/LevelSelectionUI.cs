using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level's panel on the level selection screen: its number and coin slots, and a pulse while
/// it is the selected one. The scene gives: textLevel (the number) and imgCoins (one Image per coin
/// slot, 3).
/// </summary>
public class LevelSelectionUI : MonoBehaviour
{
    #region Private_Fields
    [SerializeField]
    private TextMeshPro textLevel;
    [SerializeField]
    private Image[] imgCoins;

    private Tweener pulse;
    #endregion

    #region Public
    /// <summary>
    /// levelIndex is 0-based; claimed coins show at full alpha, the others faded.
    /// </summary>
    public void Init(int levelIndex, int claimedCoins)
    {
        this.textLevel.text = (levelIndex + 1).ToString();
        for (int i = 0; i < this.imgCoins.Length; i++)
        {
            this.imgCoins[i].color = Util.SetAlphaColor(this.imgCoins[i], i < claimedCoins ? 1f : 0.3f);
        }
    }

    public void StartAnimate()
    {
        this.transform.localScale = Vector3.one;
        this.pulse = this.transform.DOScale(1.05f, 0.6f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// Kills the pulse and puts the scale back, so the panel is not left mid-pulse.
    /// </summary>
    public void StopAnimate()
    {
        if (this.pulse != null && this.pulse.IsPlaying())
        {
            this.pulse.Kill();
        }
        this.transform.localScale = Vector3.one;
    }
    #endregion
}
