/*
 * Awake finds the LevelController and has it create the checkpoints, then rebuilds the checkpoint
 * pool from the children of checkPointStart, replacing any serialized list; Restart then hides
 * everything. EnableElements works as a sliding window. Each element whose x lies in [forward,
 * forward + range] gets a pooled object of its type: the first one in list order that is inactive
 * or whose x is at or before behind. That object is moved onto the element. Objects at or before
 * behind are then hidden. Pool sizes cap how many elements of a type show at once; with no free
 * object, an element is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Содержит в себе ссылки на все элементы на сцене. Включает и отключает их.
/// Подгружает данные уровня из листа <see cref="LevelElementData"/>
/// </summary>
public class LevelData : MonoBehaviour
{
	public tk2dTileMap tileMap;

	[SerializeField]
	private List<PlatformFly> poolPlFly;
	[SerializeField]
	private List<PlatformGround> poolPlGround;
	[SerializeField]
	private List<Coin> poolCoins;
	[SerializeField]
	private List<EqualizerDecor> poolEqDecors;
	[SerializeField]
	private List<CheckPoint> poolCheckPoint;
	[SerializeField]
	private List<Portal> poolPortal;

	public EndController end;

	[HideInInspector]
	public Vector2 playerPositon = Vector2.zero;
	[HideInInspector]
	public int playerX = 0;

	public Player player;
	public List<LevelElementData> elements = new List<LevelElementData>();
	private LevelController levelController;

	private void Awake()
	{
		levelController = FindObjectOfType<LevelController>();
		poolCheckPoint = new List<CheckPoint>();
		// Must run before the loop below, since the pool is filled from the children it creates.
		levelController.InstantiateCheckPoint();

		foreach (Transform checkPoint in levelController.checkPointStart.transform)
		{
			poolCheckPoint.Add(checkPoint.gameObject.GetComponent<CheckPoint>());
		}
		Restart();
	}

	private void Update()
	{
		if (player == null)
		{
			// The search repeats every frame only until a Player is found.
			player = FindObjectOfType<Player>();
		}
	}

    /// <summary>
    /// Деактивация всех элементов
    /// </summary>

    public void Restart()
	{
		foreach (PlatformFly plFly in poolPlFly)
		{
			plFly.gameObject.SetActive(false);
		}
		foreach (PlatformGround plG in poolPlGround)
		{
			plG.gameObject.SetActive(false);
		}
		foreach (Coin coin in poolCoins)
		{
			coin.gameObject.SetActive(false);
		}
		foreach (EqualizerDecor eqDecor in poolEqDecors)
		{
			eqDecor.gameObject.SetActive(false);
		}
		foreach (CheckPoint check in poolCheckPoint)
		{
			check.gameObject.SetActive(false);
		}
		foreach (Portal portal in poolPortal)
		{
			portal.gameObject.SetActive(false);
		}
		// The end object is hidden too; EnableElements brings it back once end.pos.x falls in the
		// window.
		end.gameObject.SetActive(false);
	}

    /// <summary>
    /// Активация ближайших и деактивация пройденных
    /// </summary>
    /// <param name="behind">Отступ назад</param>
    /// <param name="forward">Отступ вперед</param>
    /// <param name="range">Полоса элементов</param>
    public void EnableElements(int behind, int forward, int range)
	{
		// Both bounds are inclusive; for example, forward 10 and range 5 take elements with x from
		// 10 to 15.
		var front = forward + range;
		foreach (var el in elements)
		{
			if (el.x >= forward && el.x <= front)
			{
				EnableElement(el, behind);
			}
		}
		if (end.pos.x >= forward && end.pos.x <= front)
		{
			end.gameObject.SetActive(true);
			// Init runs on every call while the end is in the window, hiding its effects again.
			end.Init();
		}
		// A behind of zero or less skips hiding, so nothing is removed at the start of the level.
		if (behind > 0)
		{
			DisableElements(behind);
		}
	}

	private void DisableElements(int behind)
	{
		foreach (PlatformFly plFly in poolPlFly)
		{
			if (plFly.gameObject.activeSelf && plFly.x <= behind)
			{
				plFly.gameObject.SetActive(false);
			}
		}
		foreach (PlatformGround plG in poolPlGround)
		{
			if (plG.gameObject.activeSelf && plG.x <= behind)
			{
				plG.gameObject.SetActive(false);
			}
		}
		foreach (Coin coin in poolCoins)
		{
			if (coin.gameObject.activeSelf && coin.x <= behind)
			{
				coin.gameObject.SetActive(false);
			}
		}
		foreach (EqualizerDecor eqDecor in poolEqDecors)
		{
			if (eqDecor.gameObject.activeSelf && eqDecor.x <= behind)
			{
				eqDecor.gameObject.SetActive(false);
			}
		}
		foreach (CheckPoint check in poolCheckPoint)
		{
			// The checkpoint held as levelController.activeCheckPoint stays active even when it is
			// behind.
			if (check.gameObject.activeSelf && check.x <= behind && levelController.activeCheckPoint != check.gameObject)
			{
				check.gameObject.SetActive(false);
			}
		}
		foreach (Portal portal in poolPortal)
		{
			if (portal.gameObject.activeSelf && portal.x <= behind)
			{
				portal.gameObject.SetActive(false);
			}
		}
	}

	private void EnableElement(LevelElementData element, int behind)
	{
		// Each case scans its pool in list order and stops at the first match. An active object
		// already behind can therefore be reused before a later inactive one. It is repositioned
		// without being re-activated.
		switch (element.type)
		{
			case LevelElementData.Type.Coin:
				// In practice mode every coin is placed. Otherwise a coin is placed only if the
				// flag at its coinIndex in the current level's player data is false.
				if(LevelController.isPracticeMode)
				{
                    foreach (Coin obj in poolCoins)
                    {
                        if (!obj.gameObject.activeSelf)
                        {
                            obj.gameObject.SetActive(true);
                            obj.x = element.x;
                            obj.y = element.y;
                            obj.transform.position = element.pos;
                            break;
                        }
                        else if (obj.x <= behind)
                        {
                            obj.x = element.x;
                            obj.y = element.y;
                            obj.transform.position = element.pos;
                            break;
                        }
                    }
                }
                else
                    if (!DataController.PlayerData.GetLevelData(GlobalController.Instance.currentLevel).coins[element.coinIndex])
				{
					foreach (Coin obj in poolCoins)
					{
						if (!obj.gameObject.activeSelf)
						{
							obj.gameObject.SetActive(true);
							obj.x = element.x;
							obj.y = element.y;
							obj.transform.position = element.pos;
							break;
						}
						else if (obj.x <= behind)
						{
							obj.x = element.x;
							obj.y = element.y;
							obj.transform.position = element.pos;
							break;
						}
					}
				}
				break;
			case LevelElementData.Type.EqualizerDecor:
				foreach (EqualizerDecor obj in poolEqDecors)
				{
					if (!obj.gameObject.activeSelf)
					{
						obj.gameObject.SetActive(true);
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						// Only the z angle comes from the element; x and y keep the object's
						// current values.
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						break;
					}
					else if (obj.x <= behind)
					{
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						break;
					}
				}
				break;
			case LevelElementData.Type.Checkpoint:
				foreach (CheckPoint obj in poolCheckPoint)
				{
					if (!obj.gameObject.activeSelf)
					{
						obj.gameObject.SetActive(true);
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						break;
					}
					else if (obj.x <= behind && obj.gameObject != levelController.activeCheckPoint)
					{
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						break;
					}
				}
				break;
			case LevelElementData.Type.PlatformFly:
				foreach (PlatformFly obj in poolPlFly)
				{
					if (!obj.gameObject.activeSelf)
					{
						obj.gameObject.SetActive(true);
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						break;
					}
					else if (obj.x <= behind)
					{
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						break;
					}
				}
				break;
			case LevelElementData.Type.PlatformGround:
				foreach (PlatformGround obj in poolPlGround)
				{
					if (!obj.gameObject.activeSelf)
					{
						obj.gameObject.SetActive(true);
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						break;
					}
					else if (obj.x <= behind)
					{
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						break;
					}
				}
				break;
			// All four portal types share one pool, and Init receives the element type on both the
			// fresh and the reused path.
			case LevelElementData.Type.PortalCubeToRocket:
			case LevelElementData.Type.PortalRocketToCube:
			case LevelElementData.Type.PortalNegativeGravity:
			case LevelElementData.Type.PortalNormalGravity:
				foreach (Portal obj in poolPortal)
				{
					if (!obj.gameObject.activeSelf)
					{
						obj.gameObject.SetActive(true);
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						obj.Init(element.type);
						break;
					}
					else if (obj.x <= behind)
					{
						obj.x = element.x;
						obj.y = element.y;
						obj.transform.position = element.pos;
						obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x,
							obj.transform.eulerAngles.y, element.rotation);
						obj.Init(element.type);
						break;
					}
				}
				break;
			default:
				// Any type not listed places nothing.
				return;
		}
	}

	public List<LevelElementData> GetCoins()
	{
		// Returns a new list of the Coin elements in their order in elements, or an empty one.
		// Practice mode and saved coin flags are ignored.
		var coins = new List<LevelElementData>();

		foreach (var element in elements)
		{
			if (element.type == LevelElementData.Type.Coin)
			{
				coins.Add(element);
			}
		}

		return coins;
	}
}
