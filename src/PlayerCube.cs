/*
 * Drives a player that runs right at a fixed speed and jumps on a press. Its sprite spins in the
 * air and squares up on landing. Each Update probes the ground, bounce platforms and mid-air
 * platforms in that order, then reads input, so the jump code sees the flags those probes just
 * set. FixedUpdate sets the horizontal velocity and caps the fall speed. Gravity flips negate
 * jumpHeight and swap the run particles, so the same jump code works upside down. Ground jumps are
 * gated by jumpCD, the pause state and a screen corner that ignores presses.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCube : Player
{
    private CanvasManager canvasManager;
    
    [SerializeField]
    protected ParticleSystem particlesRun;
    [SerializeField]
    protected ParticleSystem particlesRunNegative;

    [SerializeField]
    private Transform[] groundCheck;

    [SerializeField]
    private float jumpHeight;

    public bool isGrounded;

    private float cameraOffY;
    private int currentYPos;

    private bool isOnPlatform;
    private bool canJumpFlyPlatform;

    /// <summary>
    /// Whichever of the two run particle systems matches the current gravity; play, stop and death
    /// handling act on this one only.
    /// </summary>
    private ParticleSystem currentParticlesRun;

    /// <summary>
    /// Name of the mid-air platform that last armed a jump; a platform with this name cannot arm
    /// another jump until the probe finds no platform at all.
    /// </summary>
    private string colliderPlatformFlyOld = "none";

    private Collider2D colliderPlatformFly;
    private Collider2D colliderPlatformGround;

    public int checkPointCount;

    private LevelController levelController;

    int avatarId;

    /// <summary>
    /// Ground jump cooldown in seconds; it is set to 0.015 on each jump and counted down only on
    /// frames that end grounded.
    /// </summary>
    public float jumpCD;

    /// <summary>
    /// Set from the pause state on frames where a grounded press arrives with the cooldown expired,
    /// and read by the jump check that follows in the same call.
    /// </summary>
    private bool canJump;

    private float x, y;

    #region Unity methods


    protected override void OnAwake()
    {
        // Requires a LevelController in the scene. When no checkpoint is active yet, an empty
        // object at the spawn position becomes both the first and the active checkpoint.
        levelController = FindObjectOfType<LevelController>();

        if (levelController.activeCheckPoint == null)
        {
            levelController.firstActiveCheckPoint = new GameObject("First Active CheckPoint");
            levelController.firstActiveCheckPoint.transform.position = this.transform.position;
            levelController.activeCheckPoint = levelController.firstActiveCheckPoint;
        }

        particlesRunNegative.gameObject.SetActive(false);
        particlesRun.gameObject.SetActive(true);
        currentParticlesRun = particlesRun;

        // The last skin whose status is 2 wins, and its index plus one picks the sprite: status 2
        // at index 2 gives avatarId 3 and the name k03x. With no match avatarId stays 0 and gives
        // k00x; at 7 or more no digits are added, giving kx.
        for (int i = 0; i < CommonScript.i.playerSkinStatus.Length; i++)
        {
            if (CommonScript.i.playerSkinStatus[i] == 2)
            {
                avatarId = i + 1;
            }
        }

        sprP = "k";
        if (avatarId < 7)
        {
            sprP += "0" + avatarId;
        }

        sprP += "x";

        image.SetSprite(sprP);

        canvasManager = FindObjectOfType<CanvasManager>();
    }

    protected override void OnDead()
    {
        // Only the active particle system is stopped; the other one is already disabled.
        currentParticlesRun.Stop();
    }

    protected override void OnReset()
    {
        canJumpFlyPlatform = false;
        particlesRunNegative.gameObject.SetActive(false);
        particlesRun.gameObject.SetActive(true);
        currentParticlesRun = particlesRun;
        // Clearing the stored name lets the first mid-air platform touched after a reset arm a
        // jump, even if it is the one touched last.
        colliderPlatformFlyOld = string.Empty;

        cameraOffY = 0;

        // Targets are reset once per request; the flag is cleared so later resets skip it.
        if (canResetTargets)
        {
            ResetTargets();
            canResetTargets = false;
        }
    }

    protected override void CollisionEnter(Collision2D collision)
    {

    }

    protected override void TriggerEnter(Collider2D other)
    {

    }

    #endregion


    #region Private methods

    protected override void CameraFollow()
    {
        // The camera follows only while its right edge, its x plus cameraWidthPol, is left of the
        // end marker; once it reaches the end it stops and parallax is switched off.
        if ((mainCam.transform.position.x + CameraController.cameraWidthPol) < end.transform.position.x)
        {
            // Horizontal easing uses speed as its rate and vertical easing uses half of it, so the
            // camera catches up sideways faster than it settles vertically.
            x = Mathf.Lerp(mainCam.transform.position.x, this.transform.position.x + CameraController.cameraPlayerDx, Time.smoothDeltaTime * speed);

            if (cameraOffY > 0)
            {
                y = Mathf.Lerp(mainCam.transform.position.y, CameraController.cameraPlayerStart + cameraOffY, Time.smoothDeltaTime * (speed / 2f));
            }
            else if (y != CameraController.cameraPlayerStart)
            {
                y = Mathf.Lerp(mainCam.transform.position.y, CameraController.cameraPlayerStart, Time.smoothDeltaTime * (speed / 2f));
            }

            Camera.main.transform.position = new Vector3(x, y, Camera.main.transform.position.z);
        }
        else
        {
            CameraController.paralax = false;
        }
    }

    private void Update()
    {
        if (!bStop)
        {
            // While onboarding is active the hand2 object stays shown; the first press hides it,
            // ends onboarding and sets timeScale back to 1.
            if (onBoardingIsActive)
            {
                canvasManager.hand2.SetActive(true);
            }

            if (Input.GetMouseButton(0) && onBoardingIsActive)
            {
                onBoardingIsActive = false;
                canvasManager.hand2.SetActive(false);
                Time.timeScale = 1;
            }

            // Order matters: CheckPlatform runs after CheckGround so a bounce pad can clear
            // isGrounded, and CheckInput runs last so it jumps from the flags set this frame.
            CheckGround();
            CheckPlatform();
            CheckPlatformFly();
            CheckInput();

            // The cube spins only while airborne and while hits are enabled; on the ground it
            // settles on its nearest face and the run particles restart.
            if (!isGrounded && levelController.canBeHit)
            {
                if (!isNegativeGravity)
                {
                    // Spins at 880 degrees per second, about two and a half turns per second.
                    image.transform.Rotate(Vector3.back * Time.deltaTime * 880);
                }
                else
                {
                    image.transform.Rotate(Vector3.forward * Time.deltaTime * -880);
                }
            }
            else
            {
                // Landing restarts the run particles that a jump stopped, then the sprite eases to
                // its nearest quarter turn.
                if (!currentParticlesRun.isPlaying)
                {
                    currentParticlesRun.Play();
                }

                setImageRotation();
            }
        }

        base.Update();
    }

    private void FixedUpdate()
    {
        // R slows time to 0.35 and Space restores normal speed.
        if (Input.GetKeyDown(KeyCode.R))
        {
            Time.timeScale = 0.35f;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Time.timeScale = 1f;
        }

        if (!bStop)
        {
            // Horizontal speed is forced to speed every step, and speed along gravity is capped at
            // 22: under normal gravity a fall of -30 becomes -22, and under negative gravity an
            // upward 30 becomes 22.
            if (isNegativeGravity)
            {
                if (body.velocity.y > 22)
                {
                    body.velocity = new Vector2(speed, 22);
                }
                else
                {
                    body.velocity = new Vector2(speed, body.velocity.y);
                }
            }
            else
            {
                if (body.velocity.y < -22)
                {
                    body.velocity = new Vector2(speed, -22);
                }
                else
                {
                    body.velocity = new Vector2(speed, body.velocity.y);
                }
            }

            CheckCollisionFront();
        }
    }
    private void CheckInput()
    {
        // A blocked player returns before the cooldown is counted down, so jumpCD keeps its value.
        if (cantJump)
        {
            return;
        }

        Vector3 unityPosition = mainCam.ScreenToWorldPoint(Input.mousePosition);
        Vector2 inputPosition = new Vector2(unityPosition.x, unityPosition.y);

        // A press while overlapping a newly touched mid-air platform jumps even when airborne. It
        // clears the flag, so holding the button does not jump again off the same platform.
        if (Input.GetMouseButton(0) && canJumpFlyPlatform && levelController.canBeHit)
        {
            isGrounded = false;
            colliderPlatformFly.GetComponent<PlatformFly>().JumpAnimation();
            body.velocity = new Vector2(body.velocity.x, jumpHeight);
            currentParticlesRun.Stop();
            canJumpFlyPlatform = false;
        }

        if (Input.GetMouseButton(0) && isGrounded && levelController.canBeHit)
        {
            // canJump is refreshed from the pause state so a press that arrives while the pause
            // screen is up does not jump.
            if (jumpCD <= 0)
            {
                if (canvasManager.pauseIsActive)
                {
                    canJump = false;
                }
                else
                {
                    canJump = true;
                }
            }
        }
        
        if (Input.GetMouseButton(0) && isGrounded && levelController.canBeHit)
        {
            if (jumpCD <= 0)
            {
                if (canJump)
                {
                    // Presses in the top-right corner, above 75% of the height and right of 85% of
                    // the width, are ignored. On a 1920 by 1080 screen a press at (1700, 900)
                    // gives 0.885 and 0.833 and returns without jumping.
                    if (Input.mousePosition.y / UnityEngine.Screen.height > 0.75f && Input.mousePosition.x / UnityEngine.Screen.width > 0.85f)
                    {
                        return;
                    }

                    jumpCD = 0.015f;

                    isGrounded = false;

                    // Restarting the named coroutine drops any count still pending, so two jumps
                    // less than 0.1 seconds apart add one to jumps.
                    StopCoroutine("jumpCounter");
                    StartCoroutine("jumpCounter");

                    body.velocity = new Vector2(body.velocity.x, jumpHeight);
                    currentParticlesRun.Stop();
                }
            }
        }
        // The cooldown runs down only while grounded, so time in the air does not shorten it.
        if (isGrounded)
        {
            jumpCD -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts a jump 0.1 seconds after it starts, in scaled time, since WaitForSeconds follows
    /// timeScale.
    /// </summary>
    IEnumerator jumpCounter()
    {
        yield return new WaitForSeconds(0.1f);
        jumps++;
    }

    private void CheckGround()
    {
        // Grounded means any collider on layerMaskTiles overlaps the box spanned by the first two
        // groundCheck points; the array needs at least two entries.
        if (Physics2D.OverlapArea(groundCheck[0].position, groundCheck[1].position, layerMaskTiles) != null)
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }

    private void CheckPlatform()
    {
        // After a bounce, the next call only clears isOnPlatform, so a platform can launch the
        // player at most every other frame.
        if (!isOnPlatform)
        {
            colliderPlatformGround = Physics2D.OverlapArea(groundCheck[0].position, groundCheck[1].position, (1 << LayerMask.NameToLayer("platform")));

            if (colliderPlatformGround != null)
            {
                isOnPlatform = true;
                isGrounded = false;
                colliderPlatformGround.GetComponent<PlatformGround>().JumpAnimation();
                // Bounce pads launch at 1.45 times jumpHeight; because jumpHeight is negated under
                // negative gravity, the launch follows the current gravity.
                body.velocity = new Vector2(body.velocity.x, jumpHeight * 1.45f);
                currentParticlesRun.Stop();
            }
        }
        else
        {
            isOnPlatform = false;
        }
    }

    private void CheckPlatformFly()
    {
        // Probes a square reaching 1.5 radii from the center on each side; with a radius of 0.5
        // that is 0.75 each way.
        colliderPlatformFly = Physics2D.OverlapArea(new Vector2(transform.position.x - circleCollider.radius * 1.5f, transform.position.y - circleCollider.radius * 1.5f), new Vector2(transform.position.x + circleCollider.radius * 1.5f, transform.position.y + circleCollider.radius * 1.5f), (1 << LayerMask.NameToLayer("platformFly")));

        if (colliderPlatformFly != null)
        {
            // Platforms are told apart by name, so two platforms with the same name touched in a
            // row arm one jump unless the probe finds nothing between them.
            if (colliderPlatformFly.name != colliderPlatformFlyOld)
            {
                canJumpFlyPlatform = true;
                colliderPlatformFlyOld = colliderPlatformFly.name;
            }
        }
        else
        {
            canJumpFlyPlatform = false;
            colliderPlatformFlyOld = string.Empty;
        }
    }

    private void setImageRotation()
    {
        if (!isNegativeGravity)
        {
            // Angles already on a quarter turn are left alone; others ease toward the nearest one,
            // so z of 100 falls in (45, 135] and moves toward 90.
            if ((image.transform.eulerAngles.z != 0) && (image.transform.eulerAngles.z != 90) && (image.transform.eulerAngles.z != 180) && (image.transform.eulerAngles.z != 270))
            {
                if ((image.transform.eulerAngles.z <= 45) || (image.transform.eulerAngles.z >= 315))
                {
                    // A factor of Time.deltaTime times 40 covers about two thirds of the remaining
                    // angle per frame at 60 frames per second.
                    image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 40);
                }
                else if ((image.transform.eulerAngles.z > 45) && (image.transform.eulerAngles.z <= 135))
                {
                    image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(0, 0, 90), Time.deltaTime * 40);
                }
                else if ((image.transform.eulerAngles.z > 135) && (image.transform.eulerAngles.z <= 225))
                {
                    image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(0, 0, 180), Time.deltaTime * 40);
                }
                else
                {
                    image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(0, 0, 270), Time.deltaTime * 40);
                }
            }
        }
        else
        {
            image.transform.rotation = Quaternion.Euler(0, 180, 180);

            if ((image.transform.eulerAngles.z != 180))
            {
                image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(0, 0, 180), Time.deltaTime * 40);
            }
        }
    }

    public override void SetNegativeGravity()
    {
        base.SetNegativeGravity();

        // Adds a single upward force of 50 at the moment gravity flips.
        body.AddForce(Vector2.up * 50);

        // The sign checks make both flips repeatable without harm: jumpHeight is negative under
        // negative gravity and positive otherwise, and the jump and bounce code rely on this.
        if (jumpHeight > 0)
        {
            jumpHeight = jumpHeight * -1;
        }

        particlesRun.gameObject.SetActive(false);
        particlesRunNegative.gameObject.SetActive(true);
        currentParticlesRun = particlesRunNegative;
    }

    public override void SetNormalGravity()
    {
        base.SetNormalGravity();

        if (jumpHeight < 0)
        {
            jumpHeight = jumpHeight * -1;
        }

        particlesRun.gameObject.SetActive(true);
        particlesRunNegative.gameObject.SetActive(false);
        // The sprite is squared back to no rotation, since the negative-gravity pose uses a
        // flipped rotation.
        image.transform.rotation = Quaternion.identity;

        currentParticlesRun = particlesRun;
    }

    public override bool CanPlaceCheckpoint()
    {
        // Checkpoints are allowed only while the player is standing and moving.
        return isGrounded && !bStop;
    }

    #endregion
}
