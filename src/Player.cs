/*
 * Base for the two player forms. It turns Unity trigger and collision callbacks into level state
 * on levelController: portals, the level end, coins, checkpoints and obstacle hits. It raises
 * static end and death events and a per-instance portal event, then hands each callback to the
 * subclass hooks. Each frame, Update records the player's position and tilt at the head of
 * levelController's track lists, moves the follower targets along that trail, then trims it. Init
 * must run before Update because Update relies on the body and collider it fetches, and
 * levelController must already be assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;

public abstract class Player : MonoBehaviour
{

	/// <summary>
	/// Static, so a listener hears the end from whichever form reaches it without holding a
	/// reference to that instance.
	/// </summary>
	public delegate void PlayerTriggerEnd();
	public static event PlayerTriggerEnd OnPlayerEnd;
	
	public delegate void PlayerDead();
	public static event PlayerDead OnPlayerDead;

	/// <summary>
	/// Per instance; PlayerController subscribes to both forms and decides the form or gravity
	/// change itself.
	/// </summary>
	public delegate void PlayerTriggerPortal(Portal p);
	public event PlayerTriggerPortal OnPlayerPortal;

    [HideInInspector]
    public LevelController levelController;
    public Transform[] targets;
    public Transform imageRotation;

    [SerializeField]
	protected ParticleSystem particlesDead;
    [SerializeField]
    protected tk2dSprite imageDead;
    [SerializeField]
    private GameObject frontCheck;
    [SerializeField]
    private Vector2 frontCheckSize;
    [SerializeField]
	protected Camera mainCam;
	[SerializeField]
	protected GameObject inputObject;
	[SerializeField]
	protected tk2dSprite image;
	[SerializeField]
	protected float speed;

	protected bool  isNegativeGravity;

	protected CircleCollider2D circleCollider;
	public Rigidbody2D body;

	/// <summary>
	/// Bit mask holding only the "tiles" layer, built in Init and used by the front box cast.
	/// </summary>
	protected int layerMaskTiles;

	/// <summary>
	/// True while the player is halted; OnCollisionEnter2D returns early and the end trigger cannot
	/// fire twice.
	/// </summary>
	protected bool bStop;

	protected int jumps;
	protected EndController end;
    public bool canResetTargets=false;

    private PlayerController playerController;

    public string sprP;
    public string sprR;
    /// <summary>
    /// rocketSize and minionPos are filled in OnEnable from sprR and applied whenever followers
    /// take the rocket look.
    /// </summary>
    public Vector3 rocketSize;
    public Vector3 minionPos;

    public bool cantJump;

    public bool onBoardingIsActive;
	
	public tk2dSprite Image { get { return image; } }

	public bool IsStop { get { return bStop; } }

	public int Jumps { get { return jumps; } }


    abstract protected void CollisionEnter (Collision2D collision);
	abstract protected void TriggerEnter (Collider2D other);
	abstract protected void OnAwake ();
	abstract protected void OnDead();
	abstract protected void OnReset ();
	abstract protected void CameraFollow();

    /// <summary>
    /// The "rocket_2" sprite gets a wider x scale (0.5 rather than 0.4) and a minion centred at x 0
    /// rather than 0.1.
    /// </summary>
    private void OnEnable()
    {
        playerController = FindObjectOfType<PlayerController>();
        if (sprR == "rocket_2")
        {
            rocketSize = new Vector3(0.5f, 0.4f, 0.4f);
            minionPos = new Vector3(0, 0.3f, 0);
        }
        else
        {
            rocketSize = new Vector3(0.4f, 0.4f, 0.4f);
            minionPos = new Vector3(0.1f, 0.3f, 0);
        }
    }

    /// <summary>
    /// body is fetched before Restart because SetStop inside Restart writes body.isKinematic. jumps
    /// is cleared after OnAwake, so subclass setup never leaves a count behind.
    /// </summary>
    public void Init(EndController end)
	{
		this.end = end;
		bStop = false;

		this.body = GetComponent<Rigidbody2D>();
		circleCollider = GetComponent<CircleCollider2D>();
		// Shifts 1 by the layer index, so a tiles layer at index 8 gives 256.
		layerMaskTiles = 1 << LayerMask.NameToLayer("tiles");

		Restart();
		OnAwake();
		jumps = 0;
	}
	
	public abstract bool CanPlaceCheckpoint();

	public void ResetJumps()
	{
		jumps = 0;
	}

    public void Update()
    {
        // Raises death, then refills health to 5 straight away so the check does not fire again
        // next frame, and flags that the followers need resetting.
        if(levelController.health<=0)
        {
            Die();
            levelController.health = 5;
            canResetTargets = true;
        }
        // Recording comes first so followers are placed on this frame's trail. Trimming comes last
        // so the segments they just used still exist.
        AddCurrentPosition();
        UpdateFollow();
        ClearLists();
    }
    public void LateUpdate()
    {
       
    }

    protected void CheckCollisionFront()
    {
        // A box the size of frontCheckSize is swept 0.2 units to the right from the probe, and
        // only tiles can stop it.
        RaycastHit2D hit = Physics2D.BoxCast(frontCheck.transform.position, frontCheckSize, 0, Vector2.right, 0.2f, layerMaskTiles);
        // A normal pointing straight left with y exactly 0 means a wall face ahead. Floor or
        // ceiling contacts, and sloped ones, are ignored.
        if (hit.collider!=null && hit.normal.x<0 && hit.normal.y == 0 && levelController.canBeHit)
        {
            AudioManager.instance.PlaySound("crash");
            // The coroutine runs on levelController, so it belongs to that object and not to this
            // player.
            levelController.StartCoroutine(levelController.AnimatePlayerHit());
            Debug.Log("Hit");
        }
        
    }

	/// <summary>
	/// Leaving a cantJump zone freezes time with timeScale 0, marks onboarding active and clears
	/// cantJump.
	/// </summary>
	void OnTriggerExit2D(Collider2D collision)
	{
        if (collision.gameObject.tag == "cantJump")
        {
                onBoardingIsActive = true;
                cantJump = false;
                Time.timeScale = 0;
        }

    }
	
	void OnTriggerEnter2D (Collider2D other)
	{
		// The checks below are separate ifs, so they are tried one after another on the same
		// collider.
		if (other.gameObject.tag == "cantJump")
        {
                cantJump = true;
        }
        

        if (other.gameObject.tag == "portal")
        {
            // The portal's x is kept in posChanger. UpdateFollow compares followers' x against it
            // so each one changes look as it reaches that point. Vertical speed is zeroed on
            // entry.
            levelController.posChanger = transform.position.x;
            body.velocity = new Vector2(body.velocity.x, 0);
         
			if (this.OnPlayerPortal != null) {
				this.OnPlayerPortal(other.GetComponent<Portal>());
			}
		}
		// Guarded by bStop, so the end is handled once: the body turns kinematic, parallax stops
		// and OnPlayerEnd fires.
		if (other.gameObject.tag == "end" && !bStop) {
			bStop = true;
			this.body.isKinematic = true;
			CameraController.paralax = false;
			
			if (Player.OnPlayerEnd != null) {
				Player.OnPlayerEnd();
			}
		}

		
		if (other.gameObject.tag == "coin")
		{
			other.GetComponent<Coin>().AnimateClaim();
		}
		
		if (other.name == "CheckPoint")
		{
            // The sound plays only for a checkpoint whose x differs from the stored one, so
            // touching the current checkpoint again is silent.
            if (levelController.checkPointPosX != other.transform.position.x)
			{
				AudioManager.instance.PlaySound("zapinanie_checkpointu"); 
			}
			levelController.checkPointPosX = other.transform.position.x;
            levelController.activeCheckPoint = other.gameObject;
            // Looked up again here in case the lookup in OnEnable found none.
            if (playerController == null)
            {
                playerController = FindObjectOfType<PlayerController>();
            }
            // Remembers which form was active at this checkpoint.
            playerController.checkPointPlayerType = playerController.CurrentPlayerType;
		}

        // The subclass hook runs last, after the shared handling above.
        TriggerEnter (other);
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		// A stopped player ignores collisions completely, including the subclass hook.
		if (bStop)
			return;
        if (LayerMask.LayerToName(collision.gameObject.layer) == "obstacles" && levelController.canBeHit)
        {

            Debug.Log("A_Hit");
            AudioManager.instance.PlaySound("crash");
            levelController.StartCoroutine(levelController.AnimatePlayerHit());
        }
        CollisionEnter (collision);
	}

	protected void Die()
	{
		if (Player.OnPlayerDead != null) {
			Player.OnPlayerDead();
		}
	}

	/// <summary>
	/// Halting also turns the body kinematic, so physics stops moving it until SetStop(false).
	/// </summary>
	public void SetStop(bool yes)
	{
		bStop = yes;
		body.isKinematic = yes;
	}

    /// <summary>
    /// The live sprite is swapped for the death image, which grows from scale 0 and fades in over
    /// 0.4 s while particles play and the camera shakes.
    /// </summary>
    public IEnumerator DieAnimation()
    {

        OnDead();

        image.gameObject.SetActive(false);
        particlesDead.gameObject.SetActive(true);
        imageDead.gameObject.SetActive(true);
        imageDead.color = new Color(imageDead.color.r, imageDead.color.g, imageDead.color.b, 0.0f);
        imageDead.transform.localScale = Vector3.zero;
        imageDead.transform.DOScale(Vector3.one, 0.4f);
        imageDead.DOFade(1.0f, 0.4f);
        particlesDead.Play();
        CameraController.ShakeOnPlayerDead();

        // Waits for the fade-out (0.1 s delay plus 0.5 s), then 0.2 s more, so the coroutine ends
        // about 0.8 s after it starts.
        yield return imageDead.DOFade(0.0f, 0.5f).SetDelay(0.1f).WaitForCompletion();
        yield return new WaitForSeconds(0.2f);

       
    }
	
	/// <summary>
	/// Puts the object back to its live state: active, not stopped, death visuals hidden, rotation
	/// and scale reset, normal gravity. OnReset runs last.
	/// </summary>
	public void Restart()
	{
		this.gameObject.SetActive(true);
		SetStop(false);

        particlesDead.gameObject.SetActive(false);
        imageDead.gameObject.SetActive(false);
        image.gameObject.SetActive(true);
        image.transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;

        SetNormalGravity();
		OnReset();
	}

	public virtual void SetNegativeGravity()
	{
		isNegativeGravity = true;
		// Turning 180° about z turns the whole player upside down.
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 180);

        // The 180° turn mirrors local x, so the probe's local x is made negative to keep it on the
        // right in world space, where the box cast looks.
        frontCheck.transform.localPosition = new Vector3(-Mathf.Abs(frontCheck.transform.localPosition.x), frontCheck.transform.localPosition.y, frontCheck.transform.localPosition.z);
    }

    public virtual void SetNormalGravity()
	{
		isNegativeGravity = false;
		transform.rotation = Quaternion.identity;

        // With no rotation, a positive local x puts the probe ahead again.
        frontCheck.transform.localPosition = new Vector3(Mathf.Abs(frontCheck.transform.localPosition.x), frontCheck.transform.localPosition.y, frontCheck.transform.localPosition.z);
	}

    /// <summary>
    /// New samples go in at index 0, so index 0 is always the newest. trackDistance[j] is the gap
    /// between positions j and j+1.
    /// </summary>
    private void AddCurrentPosition()
    {
        levelController.trackPositions.Insert(0, transform.position);
        if (!isNegativeGravity)
        {
            levelController.trackRotation.Insert(0, imageRotation.localRotation);
        }
        else
        {
            // Under negative gravity, 180° is added about z to match the turn SetNegativeGravity
            // gives the player.
            levelController.trackRotation.Insert(0, Quaternion.Euler(imageRotation.localRotation.eulerAngles.x, imageRotation.localRotation.eulerAngles.y, imageRotation.localRotation.eulerAngles.z + 180));
        }
        // The first sample has no earlier one to measure against, so no distance is stored for it.
        if (levelController.trackPositions.Count > 1)
        {
            levelController.trackDistance.Insert(0, Vector3.Distance(levelController.trackPositions[0], levelController.trackPositions[1]));
        }
    }

    /// <summary>
    /// Follower i sits (i+1)·1.5 units back along the trail, measured by summing segment lengths
    /// from the newest sample.
    /// </summary>
    private void UpdateFollow()
    {
        float dist = 1.5f;
        float t = 0.0f;
        float wantedDist = 0.0f;
        for (int i = 0; i < targets.Length; i++)
        {
            wantedDist = (i + 1) * dist;
            t = 0.0f;
        

            if (playerController == null)
            {
                playerController = FindObjectOfType<PlayerController>();
            }
            // changing spirites position
            if (targets[i].transform.position.x >= levelController.posChanger && playerController.CurrentPlayerType == PlayerController.PlayerType.Rocket)
            {
                // Rocket look: shrunk to 0.7, all three children shown, sprite sized by rocketSize
                // and set to sprR.
                targets[i].transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                targets[i].GetChild(0).gameObject.SetActive(true);
                targets[i].GetChild(1).gameObject.SetActive(true);
                targets[i].GetChild(2).gameObject.SetActive(true);
                targets[i].transform.rotation = Quaternion.Euler(Vector3.zero);
                targets[i].gameObject.GetComponent<tk2dSprite>().scale = rocketSize;
                targets[i].gameObject.GetComponent<tk2dSprite>().SetSprite(sprR);
                targets[i].GetChild(0).transform.localPosition = minionPos;

                // After the last follower has switched, posChanger becomes 999.
                if (i == targets.Length-1)
                {
                    levelController.posChanger = 999;
                }

            }
            else if (targets[i].transform.position.x >= levelController.posChanger && playerController.CurrentPlayerType == PlayerController.PlayerType.Cube)
            {

                // Cube look: full scale, children hidden, sprite scaled to 0.4 by 0.5 and set to
                // sprP.
                targets[i].transform.localScale = new Vector3(1, 1, 1);
                targets[i].GetChild(0).gameObject.SetActive(false);
                targets[i].GetChild(1).gameObject.SetActive(false);
                targets[i].GetChild(2).gameObject.SetActive(false);
                targets[i].transform.rotation = Quaternion.Euler(Vector3.zero);
                targets[i].gameObject.GetComponent<tk2dSprite>().scale = new Vector3(0.4f, 0.5f, 1f);
                targets[i].gameObject.GetComponent<tk2dSprite>().SetSprite(sprP);

            }

            // If the trail is shorter than wantedDist, no segment matches and the follower keeps
            // its position.
            for (int j = 0; j < levelController.trackDistance.Count; j++)
            {
                if (t + levelController.trackDistance[j] >= wantedDist)
                {
                    // With segments of 1.0 and 1.0, follower 0 (1.5 back) skips segment 0 (t
                    // becomes 1) and matches segment 1. That gives lerpTime (1.5−1)/1 = 0.5,
                    // halfway between positions 1 and 2.
                    float lerpTime = (wantedDist - t) / levelController.trackDistance[j];
                    targets[i].position = Vector3.Lerp(levelController.trackPositions[j], levelController.trackPositions[j + 1], lerpTime);
                    // Rotation follows only once the trail has more than 10 samples.
                    if (levelController.trackPositions.Count > 10)
                    {
                        targets[i].localRotation = Quaternion.Lerp(levelController.trackRotation[j], levelController.trackRotation[j + 1], lerpTime);
                    }

                    t = t + levelController.trackDistance[j];

                    break;
                }
                t = t + levelController.trackDistance[j];
            }
        }

    }

    /// <summary>
    /// Collapses the trail onto the player's current position and restyles the followers for the
    /// current form, then sets waitingOnClick.
    /// </summary>
    public void ResetFollow()
    {
        if(levelController == null)
        {
            levelController = FindObjectOfType<LevelController>();

        }
        // if player is dead, clear trackDistance, positions and rotation list and add 30 new elements inside
        levelController.trackDistance.Clear();
        levelController.trackPositions.Clear();
        levelController.trackRotation.Clear();
        // All seeds share the player's x and y. Each stored distance is the gap between the first
        // two seeds, which differ only in z, so followers gather at the player.
        levelController.trackPositions.Add(transform.position);
       
        for (int i = 1; i <= 30; i++)
        {
           
            levelController.trackPositions.Add(new Vector3(transform.position.x, transform.position.y, 0));
            levelController.trackRotation.Add(imageRotation.localRotation);
            levelController.trackDistance.Add(Vector3.Distance(levelController.trackPositions[0], levelController.trackPositions[1]));
        }

        // Followers are restyled only while the cube object is active. Both branches set child 0's
        // sprite to the cube's sprP.
        if(playerController.plCube.gameObject.activeInHierarchy)
        {
            // Set targeths
            if (playerController.CurrentPlayerType == PlayerController.PlayerType.Cube)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    if (targets[i] != null)
                    {
                        targets[i].transform.localScale = new Vector3(1, 1, 1);
                        targets[i].GetChild(0).gameObject.GetComponent<tk2dSprite>().SetSprite(playerController.plCube.sprP);
                        targets[i].GetChild(0).gameObject.SetActive(false);
                        targets[i].GetChild(1).gameObject.SetActive(false);
                        targets[i].GetChild(2).gameObject.SetActive(false);
                        targets[i].transform.rotation = Quaternion.Euler(Vector3.zero);
                        targets[i].gameObject.GetComponent<tk2dSprite>().scale = new Vector3(0.4f, 0.5f, 1f);
                        targets[i].gameObject.GetComponent<tk2dSprite>().SetSprite(sprP);
                    }
                }
            }
            else // Target rocket
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    if (targets[i] != null)
                    {
                        targets[i].transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                        targets[i].GetChild(0).gameObject.GetComponent<tk2dSprite>().SetSprite(playerController.plCube.sprP);
                        targets[i].GetChild(0).gameObject.SetActive(true);
                        targets[i].GetChild(1).gameObject.SetActive(true);
                        targets[i].GetChild(2).gameObject.SetActive(true);
                        targets[i].transform.rotation = Quaternion.Euler(Vector3.zero);
                        targets[i].gameObject.GetComponent<tk2dSprite>().scale = rocketSize;
                        targets[i].gameObject.GetComponent<tk2dSprite>().SetSprite(sprR);
           
                        targets[i].GetChild(0).transform.localPosition = minionPos;
                    }
                }
            }
        }
        if (levelController != null)
        {
            levelController.waitingOnClick = true;
        }
    }

    /// <summary>
    /// Turns every follower back on; a null entry here would throw, unlike in ResetFollow.
    /// </summary>
    public void ResetTargets()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Trims the trail once its length reaches 5 × 1.5 = 7.5 units, which covers the followers at
    /// up to 7.5 back (the first five).
    /// </summary>
    private void ClearLists()
    {
        float dist = 1.5f;
        float t = 0.0f;
        float wantedDist =  5 * dist;

        // With every segment 2 long, t reaches 8 at j = 4. That keeps 4 distances covering 8
        // units, plus positions 0 to 4.
        for (int j = 0; j < levelController.trackDistance.Count; j++)
        {
            if (t >= wantedDist)
            {
                // Positions and rotations keep the samples 0 to j, the ends of the j distances
                // kept, so they stay one longer than the distances after a trim.
                levelController.trackPositions.RemoveRange(j + 1, levelController.trackPositions.Count - j - 1);
                levelController.trackDistance.RemoveRange(j, levelController.trackDistance.Count - j);
                levelController.trackRotation.RemoveRange(j + 1, levelController.trackRotation.Count - j - 1);
                return;
            }
            t = t + levelController.trackDistance[j];

        }
    }

    public void SetCamera(Camera _cam)
	{
		mainCam = _cam;
	}

}
