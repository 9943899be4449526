/*
 * Holds the cube and rocket Player objects and keeps only one active at a time. It reacts to their
 * portal events by switching form or flipping the global Physics2D gravity, and it moves the
 * ProCamera2D focus and bottom boundary to the active form. The reset methods move both forms to a
 * point, restart them, pick the form and gravity, and for checkpoint, practice and position resets
 * also place the camera. Init must run first, because currentPlayerObject is unset until
 * SetPlayerType runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{

	public enum PlayerType
	{
		Cube,
		Rocket
	}
	
	[SerializeField]
	public Player plCube;
	[SerializeField]
	public Player plRocket;
	[SerializeField]
	private PlayerType startPlayerType;
	[SerializeField]
	private GameObject sprShadowDecor;

	public ProCamera2D proCamera;
	/// <summary>
	/// Mirrors the sign of Physics2D.gravity.y: true when gravity points up.
	/// </summary>
	private bool isNegativeGravity;
	private PlayerType currentPlayerType;
	
	public bool IsNegativeGravity { get { return isNegativeGravity; } }
	
	public PlayerType CurrentPlayerType { get { return currentPlayerType; } }

	private Player currentPlayerObject;
	public Player CurrentPlayerObject { get { return currentPlayerObject; } }

    /// <summary>
    /// Written by Player when a checkpoint is touched.
    /// </summary>
    public PlayerType checkPointPlayerType;
	
	/// <summary>
	/// Both forms report portals here. OnDestroy removes the same handlers.
	/// </summary>
	void Awake ()
	{
		plCube.OnPlayerPortal += OnPortalEnter;
		plRocket.OnPlayerPortal += OnPortalEnter;
	}
	
	void OnDestroy ()
	{
		plCube.OnPlayerPortal -= OnPortalEnter;
		plRocket.OnPlayerPortal -= OnPortalEnter;
	}
	
	public void Init (Vector2 pos, EndController end)
	{
		this.transform.position = pos;
		plCube.Init(end);
		plRocket.Init(end);
		
		SetPlayerType(startPlayerType);
		
		// Forces gravity downward whatever its earlier sign, keeping its size.
		Physics2D.gravity = new Vector2(Physics2D.gravity.x, -Mathf.Abs(Physics2D.gravity.y));
		currentPlayerObject.SetNormalGravity();
		isNegativeGravity = false;
	}

	/// <summary>
	/// Activates one form and moves it to where the other was, so a switch happens in place. The
	/// camera keeps both as targets, with influence 1 on the active one and 0 on the other.
	/// </summary>
	void SetPlayerType(PlayerType type)
	{
		currentPlayerType = type;
		if (currentPlayerType == PlayerType.Cube) {
			plCube.gameObject.SetActive(true);
			plCube.transform.position = plRocket.transform.position;
			
			plRocket.gameObject.SetActive(false);

			// If for testing
			if (proCamera.CameraTargets.Count < 2)
			{
				proCamera.RemoveAllCameraTargets();
				proCamera.AddCameraTarget(plCube.transform, 1, 1, 0);
				proCamera.AddCameraTarget(plRocket.transform, 1, 1, 0);
			}

			proCamera.GetCameraTarget(plCube.transform).TargetInfluence = 1;
			proCamera.GetCameraTarget(plRocket.transform).TargetInfluence = 0;

			// The camera's bottom limit is 1 for the cube and 2.25 for the rocket.
			proCamera.GetComponent<ProCamera2DNumericBoundaries>().BottomBoundary = 1;
			
			currentPlayerObject = plCube;
		}
		else if (currentPlayerType == PlayerType.Rocket)
		{
			plCube.gameObject.SetActive(false);
			plRocket.gameObject.SetActive(true);
			plRocket.transform.position = plCube.transform.position;
			
			proCamera.GetCameraTarget(plCube.transform).TargetInfluence = 0;
			proCamera.GetCameraTarget(plRocket.transform).TargetInfluence = 1;
			proCamera.GetComponent<ProCamera2DNumericBoundaries>().BottomBoundary = 2.25f;
			
			currentPlayerObject = plRocket;
		}
	}
	
	void OnPortalEnter (Portal portal)
	{
		portal.AnimateParticlesOnTrigger();

		switch(portal.CurrentType)
		{
		case Portal.Type.CubeToRocket:
			if (currentPlayerType != PlayerType.Rocket)
			{
				SetPlayerType(PlayerType.Rocket);
				
				// The new form is a fresh object, so the current gravity direction is applied to
				// it again.
				if (isNegativeGravity)
					currentPlayerObject.SetNegativeGravity();
				else
					currentPlayerObject.SetNormalGravity();
			}
			break;
		case Portal.Type.RocketToCube:
			if (currentPlayerType != PlayerType.Cube)
			{
				SetPlayerType(PlayerType.Cube);
				
				if (isNegativeGravity)
					currentPlayerObject.SetNegativeGravity();
				else
					currentPlayerObject.SetNormalGravity();
			}
			break;
		// The gravity helpers check the flag first, so a portal matching the current direction
		// does nothing.
		case Portal.Type.NormalGravity:
			SetNormalGravity();
			break;
		case Portal.Type.NegativeGravity:
			SetNegativeGravity();
			break;
		}
	}
	
	/// <summary>
	/// Runs only when gravity is negative. It flips gravity down and turns the active form upright.
	/// </summary>
	void SetNormalGravity ()
	{
		if (isNegativeGravity)
		{
			Physics2D.gravity = new Vector2(Physics2D.gravity.x, -Mathf.Abs(Physics2D.gravity.y));
			
			currentPlayerObject.SetNormalGravity();
			
			isNegativeGravity = false;
		}
	}
	
	void SetNegativeGravity ()
	{
		if (!isNegativeGravity)
		{
			isNegativeGravity = true;
			
			Physics2D.gravity = new Vector2(Physics2D.gravity.x, Mathf.Abs(Physics2D.gravity.y));
			
			currentPlayerObject.SetNegativeGravity();
		}
	}
	
	/// <summary>
	/// Plays the death visuals without halting the player. DieAnimation below halts it first.
	/// </summary>
	public IEnumerator HitAnimation()
	{
		yield return StartCoroutine(currentPlayerObject.DieAnimation());
	}

	public IEnumerator DieAnimation()
	{
        currentPlayerObject.SetStop(true);

        yield return StartCoroutine(currentPlayerObject.DieAnimation());
    }
	
	public void Pause(bool status)
	{
		currentPlayerObject.SetStop(status);
	}
	
	/// <summary>
	/// Both forms restart at this controller's position, then take the starting form and downward
	/// gravity.
	/// </summary>
	public void Reset ()
	{
		plCube.transform.position = this.transform.position;
		plRocket.transform.position = this.transform.position;
		
		plCube.Restart();
		plRocket.Restart();
		
		SetPlayerType(startPlayerType);
		SetNormalGravity();
	}

	public void SetStop(bool cond)
	{
		plRocket.SetStop(cond);
		plCube.SetStop(cond);
	}
	
	public void ResetCheckPoint (GameObject checkpoint)
	{
		plCube.transform.position = checkpoint.transform.position;
		plRocket.transform.position = checkpoint.transform.position;
		
		plCube.Restart();
		plRocket.Restart();

		this.SetNormalGravity();
		// The camera x is set to the checkpoint plus cameraPlayerDx. Its y and z stay where they
		// are.
		Camera.main.transform.position = new Vector3(checkpoint.transform.position.x + CameraController.cameraPlayerDx, Camera.main.transform.position.y, Camera.main.transform.position.z);
	}

	public void ResetPractice(PracticeModePoint checkpoint)
	{
		plCube.transform.position = checkpoint.position;
		plRocket.transform.position = checkpoint.position;
		
		plCube.Restart();
		plRocket.Restart();

		// Gravity is set normal first so the flag reads false. That way SetNegativeGravity, which
		// only acts when the flag is false, is applied to the form just chosen.
		this.SetNormalGravity();
		this.SetPlayerType(checkpoint.type);
		
		if (checkpoint.isNegativeGravity)
			this.SetNegativeGravity();
		else
			this.SetNormalGravity();
		
		Camera.main.transform.position = new Vector3(checkpoint.position.x + CameraController.cameraPlayerDx, Camera.main.transform.position.y, Camera.main.transform.position.z);
	}
	
	public void ResetAtPos(Vector3 _pos, PlayerType type)
	{
		plCube.transform.position = _pos;
		plRocket.transform.position = _pos;

		plCube.Restart();
		plRocket.Restart();

		this.SetNormalGravity();
		this.SetPlayerType(type);

		Camera.main.transform.position = new Vector3(_pos.x + CameraController.cameraPlayerDx, Camera.main.transform.position.y, Camera.main.transform.position.z);
    }


    /// <summary>
    /// Keeps the shadow decor under the active form's x, and sets the first grandchild's scale to
    /// 0.7 every frame.
    /// </summary>
    void Update()
    {
        sprShadowDecor.transform.position = new Vector3(currentPlayerObject.transform.position.x, sprShadowDecor.transform.position.y, sprShadowDecor.transform.position.z);
        transform.GetChild(0).transform.GetChild(0).transform.localScale = new Vector3(0.7f, 0.7f, 1);
    }

    public bool CanPlaceCheckpoint()
	{
		return currentPlayerObject.CanPlaceCheckpoint();
	}

	/// <summary>
	/// Jump counts are kept and read only on the cube form.
	/// </summary>
	public void ResetJumps()
	{
		plCube.ResetJumps();
	}

	public int GetJumps()
	{
		return plCube.Jumps;
	}
}
