/*
 * A Rigidbody2D that gets an equal push up and to the right, sized by the scene's
 * pitBoundModel.force, each time it is enabled. It is stopped on disable, and it exposes its
 * serialized collider event.
 */
using UnityEngine;
using DG.Tweening;
using UnityRx = UniRx;

public class EmergencyPit : ManagedUpdateMonoBehaviour
{
    [SerializeField]
    Collider2DEvent collider2dEvent;

    public Collider2DEvent Collider2dEvent
    {
        get
        {
            return this.collider2dEvent;
        }
    }

    Rigidbody2D rigidbody2d;

    GameSceneData gamedata;

    protected override void Awake()
    {
        base.Awake();

        rigidbody2d = this.transform.GetComponent<Rigidbody2D>();

        gamedata = GameSceneData.Instance;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Equal forces on both axes give a 45° up-right push.
        rigidbody2d.AddForce(Vector2.up * gamedata.pitBoundModel.force);
        rigidbody2d.AddForce(Vector2.right * gamedata.pitBoundModel.force);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Zeroing the velocity here makes the next enable start from rest.
        rigidbody2d.velocity = Vector2.zero;
    }

    public override void ManagedFixedUpdate()
    {
    }

    protected override void OnDestroy()
    {
    }
}
