/*
 * Portal tile element. Init maps a level element type onto the portal's own four-way Type and
 * stops the particles. It then picks the background sprite, animation clip and particle colour for
 * that type. CurrentType exposes the resolved type to other code. AnimateParticlesOnTrigger plays
 * particles that slide from local x 5 to 0 over 0.6 s, then stops them and resets their position
 * and rotation.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class Portal : MonoBehaviour, ITileElement
{
    [SerializeField]
    private int _x;
    [SerializeField]
    private int _y;

    [SerializeField] private tk2dSprite sprBg;
    [SerializeField] private tk2dSpriteAnimator sprAnim;
    [SerializeField] private ParticleSystem part;

    public enum Type
    {
        CubeToRocket,
        RocketToCube,
        NegativeGravity,
        NormalGravity
    }
    private Type type;

    public void Init(LevelElementData.Type type)
    {
        // Level element types that are not portals hit the default case and leave type unchanged.
        // On a fresh object, that means CubeToRocket, the enum's first value.
        resolveType(type);

        part.Stop();


        switch (this.type)
        {
            case Type.CubeToRocket:
                // All four types use the same background. They differ in animation clip and
                // particle colour, and the two gravity portals share a clip and differ only in
                // colour.
                sprBg.SetSprite(sprBg.GetSpriteIdByName("portalbg"));
                sprAnim.Play("portal1");
                part.startColor = Color.green;
                break;
            case Type.RocketToCube:
                sprBg.SetSprite(sprBg.GetSpriteIdByName("portalbg"));
                sprAnim.Play("GreenPortal");
                part.startColor = Color.red;
                break;
            case Type.NegativeGravity:
                sprBg.SetSprite(sprBg.GetSpriteIdByName("portalbg"));
                sprAnim.Play("RedPortal");
                part.startColor = Color.cyan;
                break;
            case Type.NormalGravity:
                sprBg.SetSprite(sprBg.GetSpriteIdByName("portalbg"));
                sprAnim.Play("RedPortal");
                part.startColor = Color.yellow;
                break;
        }


    }

    void resolveType(LevelElementData.Type t)
    {
        switch (t)
        {
            case LevelElementData.Type.PortalCubeToRocket:
                type = Type.CubeToRocket;
                break;
            case LevelElementData.Type.PortalNegativeGravity:
                type = Type.NegativeGravity;
                break;
            case LevelElementData.Type.PortalNormalGravity:
                type = Type.NormalGravity;
                break;
            case LevelElementData.Type.PortalRocketToCube:
                type = Type.RocketToCube;
                break;
            default:
                break;
        }
    }

    public Type CurrentType
    {
        get { return type; }
    }

    public void AnimateParticlesOnTrigger()
    {
        // The particles face y 90 during the sweep. Afterwards they are turned to 270, not back to
        // whatever angle they had before.
        part.transform.eulerAngles = new Vector3(part.transform.eulerAngles.x, 90, part.transform.eulerAngles.z);
        part.transform.localPosition = new Vector3(5f, 0, 0);
        part.Play();
        part.transform.DOLocalMoveX(0, 0.6f, false).OnComplete(() => {
            part.Stop();
            part.transform.localPosition = Vector3.zero;
            part.transform.eulerAngles = new Vector3(part.transform.eulerAngles.x, 270, part.transform.eulerAngles.z);
        });
    }

    public int x
    {
        get
        {
            return _x;
        }

        set
        {
            _x = value;
        }
    }

    public int y
    {
        get
        {
            return _y;
        }

        set
        {
            _y = value;
        }
    }
}
