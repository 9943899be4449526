/*
 * Records practice checkpoints as a stack of points holding position, player type and gravity, and
 * moves a marker to the newest one. Init must run before the first Update, since Update reads the
 * player it stores. While the player moves, a timer adds a point each time timeBetweenCheckpoins
 * passes and the player allows it. Removing pops the last point and resets the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PracticeModeController : MonoBehaviour
{
    [SerializeField]
    private float timeBetweenCheckpoins;

	[SerializeField]
    private GameObject imgCheckPoin;

    private PlayerController player;
    private LightingController lights;
    /// <summary>
    /// Null until Init; entries are appended and removed only at the end.
    /// </summary>
    private List<PracticeModePoint> checkpointPositions = null;

    private float counter = 0f;

    public void Init(PlayerController player, LightingController lights)
    {
        this.player = player;
        this.lights = lights;
        // The marker is parked at the origin whenever no checkpoint exists.
        imgCheckPoin.transform.position = Vector3.zero;

        checkpointPositions = new List<PracticeModePoint>();

        counter = 0f;
    }

    public void Reset()
    {
        // Only the marker moves; recorded points are kept.
        imgCheckPoin.transform.position = Vector3.zero;       
    }   

    private void Update()
    {
        if (!player.CurrentPlayerObject.IsStop)
        {
            counter += Time.deltaTime;

            // When placement is not allowed the counter keeps growing, so a point is added on the
            // first frame it becomes allowed.
            if (counter >= timeBetweenCheckpoins && player.CanPlaceCheckpoint())
            {
                counter = 0f;

                OnAddButtonClicked();
            }
        }
    }

    public void OnPlayerDead()
    {
        counter = 0f;
    }

    public void OnAddButtonClicked()
    {
        imgCheckPoin.transform.position = player.CurrentPlayerObject.transform.position;
        checkpointPositions.Add(new PracticeModePoint { position = player.CurrentPlayerObject.transform.position, type = player.CurrentPlayerType, isNegativeGravity = player.IsNegativeGravity });
    }

    public void OnRemoveButtonClicked()
    {
        // Popping moves the marker to the new last point or parks it at the origin, and the
        // counter restarts so no point is added right after a removal.
        if (checkpointPositions.Count > 0)
        {
            checkpointPositions.RemoveAt(checkpointPositions.Count - 1);

            if (checkpointPositions.Count > 0)
            {
                imgCheckPoin.transform.position = checkpointPositions[checkpointPositions.Count - 1].position;
            }
            else
            {
                imgCheckPoin.transform.position = Vector3.zero;
            }
        }
        else
        {
            imgCheckPoin.transform.position = Vector3.zero;
        }

        counter = 0f;
    }

    public PracticeModePoint GetLastCheckpoint()
    {
        if (checkpointPositions.Count > 0)
            return checkpointPositions[checkpointPositions.Count - 1];

        // Returns null when nothing is recorded.
        return null;
    }
}
