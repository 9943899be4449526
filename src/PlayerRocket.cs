/*
 * Drives a rocket player that moves right at a fixed speed, climbs while the button is held and
 * tilts its sprite with vertical speed. OnAwake picks the rocket and pilot sprites from the saved
 * skin status arrays and places the pilot on a fixed child of the object. FixedUpdate applies
 * thrust against the current gravity, sets the tilt and forces the horizontal velocity. The camera
 * keeps a fixed height above its start line. Unlike the cube, the rocket may place checkpoints in
 * the air.
 */
using UnityEngine;

public class PlayerRocket : Player
{
    /// <summary>
    /// Player Sprite
    /// </summary>
    [SerializeField]
    private tk2dSprite playerImage;

    [SerializeField]
    private float tapSpeed;

    private int avatarId;

    private float x, y;

    protected override void OnAwake()
    {
        // The last rocket skin with status 2 wins, so index 1 gives rocket_2. Unlike the pilot
        // name, no zero padding is added, and with no match the name is rocket_0.
        for (int i = 0; i < CommonScript.i.rocketSkinStatus.Length; i++)
        {
            if (CommonScript.i.rocketSkinStatus[i] == 2)
            {
                avatarId = i + 1;
            }
        }

        sprR = "rocket_";
        if (avatarId < 7)
        {
            sprR += avatarId;
        }

        image.SetSprite(sprR);
        // rocket_2 gets a wider x scale of 0.5 here and a different pilot offset below.
        if (sprR == "rocket_2")
        {
            image.scale = new Vector3(0.5f, 0.4f, 0.4f);
        }
        else
        {
            image.scale = new Vector3(0.4f, 0.4f, 0.4f);
        }

        // avatarId is reset so the pilot lookup does not inherit the rocket result.
        avatarId = 0;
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

        // Requires the pilot sprite at the second child of the first child.
        transform.GetChild(0).GetChild(1).GetComponent<tk2dSprite>().SetSprite(sprP);
        if (sprR == "rocket_2")
        {
            transform.GetChild(0).GetChild(1).transform.localPosition = new Vector3(0.01f, 0.3f, 0);
        }
        else
        {
            transform.GetChild(0).GetChild(1).transform.localPosition = new Vector3(0.08f, 0.30f, 0);
        }
    }

    protected override void OnDead()
    {

    }

    protected override void OnReset()
    {
        if (canResetTargets)
        {
            ResetTargets();
            canResetTargets = false;
        }
    }

    private void Update()
    {
        base.Update();
    }

    private void FixedUpdate()
    {
        // Holding the button adds a force of 50 each physics step, pointing against the current
        // gravity.
        if (Input.GetMouseButton(0))
        {
            if (!isNegativeGravity)
                body.AddForce(Vector3.up * 50);
            else
                body.AddForce(Vector3.down * 50);
        }

        // Under negative gravity the sprite is turned 180 degrees about y and tilted by minus
        // three times the vertical speed. Otherwise it eases toward 330 degrees when falling
        // faster than tapSpeed and 30 when rising faster than tapSpeed plus 1. In between the tilt
        // is proportional to speed: with tapSpeed 5, a vertical speed of 2.5 aims at 15 degrees.
        if (isNegativeGravity)
        {
            image.transform.localRotation = Quaternion.Euler(image.transform.localEulerAngles.x, 180, -1 * (body.velocity.y * 3));
        }
        else if(body.velocity.y < -tapSpeed)
        {
            image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(image.transform.eulerAngles.x, image.transform.eulerAngles.y, 330), Time.deltaTime * 20);
        }
        else if (body.velocity.y > tapSpeed + 1f)
        {
            image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(image.transform.eulerAngles.x, image.transform.eulerAngles.y, 30), Time.deltaTime * 20);
        }
        else
        {
            image.transform.rotation = Quaternion.Lerp(image.transform.rotation, Quaternion.Euler(image.transform.eulerAngles.x, image.transform.eulerAngles.y, body.velocity.y * 30 / tapSpeed), Time.deltaTime * 20);
        }

        if (!bStop)
        {
            body.velocity = new Vector2(speed, body.velocity.y);
            CheckCollisionFront();
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (LayerMask.LayerToName(collision.gameObject.layer) == "tiles")
        {
            image.transform.eulerAngles = Vector3.zero;
        }
    }

    protected override void CameraFollow()
    {
        if ((mainCam.transform.position.x + CameraController.cameraWidthPol) < end.transform.position.x)
        {
            x = Mathf.Lerp(mainCam.transform.position.x, this.transform.position.x + CameraController.cameraPlayerDx, Time.smoothDeltaTime * speed);

            // The vertical target is fixed at 1.7 above the start line, so the camera does not
            // follow the rocket up or down.
            y = Mathf.Lerp(mainCam.transform.position.y, CameraController.cameraPlayerStart + 1.7f, Time.smoothDeltaTime * (speed / 2f));

            mainCam.transform.position = new Vector3(x, y, mainCam.transform.position.z);
        }
    }

    protected override void CollisionEnter(Collision2D collision)
    {

    }

    protected override void TriggerEnter(Collider2D other)
    {

    }

    public override void SetNormalGravity()
    {
        base.SetNormalGravity();
        image.transform.localScale = Vector3.one;
    }

    public override void SetNegativeGravity()
    {
        base.SetNegativeGravity();
    }

    public override bool CanPlaceCheckpoint()
    {
        // Only stopping blocks a checkpoint, so the rocket can place one in mid-air.
        return !bStop;
    }
}
