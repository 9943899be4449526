using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One list of the avatar screen, avatars or ships: each item's picture, whether the player data
/// owns it, and its lock icon. Item buttons call ScreenSelectAvatar.OnItemClicked(index). The scene
/// gives: isShips (true for the ship list), imgItems (one Image per item, its sprite the item's
/// picture) and imgLocks (one lock Image per item).
/// </summary>
public class AvatarSetter : MonoBehaviour
{
    #region Private_Fields
    [SerializeField]
    private bool isShips;
    [SerializeField]
    private Image[] imgItems;
    [SerializeField]
    private Image[] imgLocks;
    #endregion

    #region Public
    /// <summary>
    /// Shows the lock on every item the player does not own.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < this.imgLocks.Length; i++)
        {
            this.imgLocks[i].gameObject.SetActive(!this.GetIsOpen(i));
        }
    }

    public Sprite GetItemImage(int index)
    {
        return this.imgItems[index].sprite;
    }

    public bool GetIsOpen(int index)
    {
        if (this.isShips)
        {
            return DataController.PlayerData.ships.Contains(index);
        }
        return DataController.PlayerData.avatars.Contains(index);
    }

    /// <summary>
    /// The caller has already unlocked and paid; only the lock goes.
    /// </summary>
    public void Buy(int index)
    {
        this.imgLocks[index].gameObject.SetActive(false);
    }
    #endregion
}
