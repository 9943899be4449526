/*
 * Recycles a fixed set of ground chunks into an endless floor. While CameraController.paralax is
 * set, any chunk whose world x lies more than cameraWidthPol + 5.1 behind the camera jumps 25.5
 * local units forward. 25.5 is five 5.1 spacings.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundControl : MonoBehaviour {

	[SerializeField] private List<Transform> chunks;

	[SerializeField] private float MoveSpeed;

	[SerializeField] private Camera mainCam;

	private float actDiff;

	private void Update() {
		if (CameraController.paralax) {
			foreach (var chunk in chunks) {
				if (chunk.position.x < mainCam.transform.position.x - CameraController.cameraWidthPol - 5.1f) {
					chunk.transform.localPosition = new Vector3(chunk.localPosition.x + 25.5f,
						chunk.localPosition.y, chunk.localPosition.z);
				}
			}
		}
	}

	public void Reset() {
		float currLoc = -10.2f;
		foreach (var chunk in chunks) {
			chunk.transform.localPosition = new Vector3(currLoc, chunk.localPosition.y,
				chunk.localPosition.z);
			currLoc += 5.1f;
		}
	}

	public void ResetAtCamera()
	{
		float diff = mainCam.transform.position.x - transform.position.x;
		
		// diff is a world-space offset added to local x, so the row of chunks is laid out from
		// -10.2 units off the camera instead of off this object.
		float currLoc = -10.2f + diff;
		foreach (var chunk in chunks) {
			chunk.transform.localPosition = new Vector3(currLoc, chunk.localPosition.y,
				chunk.localPosition.z);
			currLoc += 5.1f;
		}
	}
}
