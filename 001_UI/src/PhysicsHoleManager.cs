/*
 * Manages a row of PhysicsHole strips laid side by side along x, each colliderWidth wide, in which
 * holes are dug and later refilled. MakeHole finds the strip under a point and digs there. It also
 * digs in the neighbouring strip when the hole comes within its radius of a strip edge, and it
 * schedules a refill after a delay. Update moves the leftmost strip to the right end once the
 * camera has passed it, and a coroutine calls OnUpdate on one strip per frame in turn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhysicsHoleManager : MonoBehaviour
{
    public int holeVerticesCount;
    public float distanceThreshold;
    public float colliderWidth, colliderHeight;

    /// <summary>
    /// Kept in left-to-right order: Update moves the recycled head to the end, so index 0 stays the
    /// leftmost strip.
    /// </summary>
    List<PhysicsHole> physicsHoles; // 順番からもアクセス、リストにも要素を追加するからリストで持っちゃう
    readonly Dictionary<PhysicsHole, List<HoleModel>> hit2holeModels = new Dictionary<PhysicsHole, List<HoleModel>>();

    Camera mainCam;
    PhysicsHole hitHole;
    /// <summary>
    /// Cached once in Awake. Update removes and re-adds the same strip, so the count stays the
    /// same.
    /// </summary>
    int physicsHoleCountMinusOne;

    struct HoleModel
    {
        public Vector3 position;
        public float holeRadius;
        public float filldelay;
    }

    public void MakeHole(Vector3 position, float holeRadius, float filldelay)
    {
        if (!isActiveAndEnabled) return;

        // Points left of the first strip or past the last strip's right edge are ignored, and so
        // are points above y 42.
        if (position.x < physicsHoles[0].transform.position.x ||
            position.x > physicsHoles[physicsHoleCountMinusOne].transform.position.x + colliderWidth)
            return;

        if (position.y > 42) return;

        HoleModel newModel;
        newModel.position = position;
        newModel.holeRadius = holeRadius;
        newModel.filldelay = filldelay;

        hitHole = null;
        // Strips are scanned left to right, and the first whose right edge lies beyond x becomes
        // the hit strip.
        for (int i = 0; i <= physicsHoleCountMinusOne; i++)
        {
            if (position.x < physicsHoles[i].transform.position.x + colliderWidth)
            {
                hitHole = physicsHoles[i];
                break;
            }
        }

        hitHole.MakeHoleOnUpdate(position, holeRadius);
        // The refill radius is 1.5 times the dug radius, so a 2-unit hole is refilled with radius
        // 3 after filldelay seconds.
        StartCoroutine(WillFillHole(hitHole, position, holeRadius * 1.5f, filldelay));

        // With width 10, a strip at x 20 and radius 2, a hole at x 28.5 (≥ 28) also digs into the
        // next strip, and one at x 21 (≤ 22) digs into the previous one.
        if (position.x >= hitHole.transform.position.x + colliderWidth - holeRadius)
        // RIGHT
        {
            hitHole = hitHole.GetNextFrom(physicsHoles);
            if (hitHole != null)
            {
                hitHole.MakeHoleOnUpdate(position, holeRadius);
                StartCoroutine(WillFillHole(hitHole, position, holeRadius * 1.5f, filldelay));
            }
        }
        else if (position.x <= hitHole.transform.position.x + holeRadius)
        // LEFT
        {
            hitHole = hitHole.GetPrevFrom(physicsHoles);
            if (hitHole != null)
            {
                hitHole.MakeHoleOnUpdate(position, holeRadius);
                StartCoroutine(WillFillHole(hitHole, position, holeRadius * 1.5f, filldelay));
            }
        }
    }

    public System.Collections.IEnumerator WillFillHole(PhysicsHole hitHole, Vector3 worldPosition, float radius, float delay)
    {
        // After the wait, the bounds are checked again against the current layout, because Update
        // may have moved strips in the meantime.
        yield return new WaitForSeconds(delay);
        if (worldPosition.x < physicsHoles[0].transform.position.x ||
            worldPosition.x > physicsHoles[physicsHoleCountMinusOne].transform.position.x + colliderWidth)
            yield break;

        if (worldPosition.y > 42) yield break;

        hitHole.FillHoleOnUpdate(worldPosition, radius);
    }

    void Awake()
    {
        mainCam = Camera.main;
        physicsHoles = transform.GetComponentsInChildren<PhysicsHole>().ToList();

        foreach (var ph in physicsHoles)
        {
            ph.Init(distanceThreshold, holeVerticesCount, colliderWidth, colliderHeight);

            hit2holeModels.Add(ph, new List<HoleModel>());
        }

        for (int i = 0; i < physicsHoles.Count; i++)
        {
            // Strips are placed one width apart in child order, starting at x 0.
            physicsHoles[i].transform.SetXPos(colliderWidth * i);
        }

        physicsHoleCountMinusOne = physicsHoles.Count() - 1;
    }

    void Start()
    {
        StartCoroutine(coRoutineUpdate());
    }

    System.Collections.IEnumerator coRoutineUpdate()
    {
        int coRoutineIndex = 0;
        // Round robin: with 4 strips, each strip gets OnUpdate every fourth frame.
        int coRoutineMod = physicsHoles.Count;
        while (true)
        {
            physicsHoles[coRoutineIndex].OnUpdate();
            coRoutineIndex++;
            coRoutineIndex %= coRoutineMod;
            yield return null;
        }
    }

    void Update()
    {
        // Viewport (0, 0) at depth 10 gives the world point at the camera's lower-left corner,
        // whose x is the visible left edge.
        Vector3 viewMinPos = mainCam.ViewportToWorldPoint(new Vector3(0, 0) + Vector3.forward * 10);

        // Only the head is checked, so at most one strip is recycled per frame.
        var head = physicsHoles[0];
        var headFlatMaxX = head.transform.position.x + colliderWidth;
        if (headFlatMaxX < viewMinPos.x)
        {
            ///インデックス最低の要素がもう見えない位置に来ていたら最古を最新にして、シーン上でも推移させる。
            head.transform.SetLocalXPos(physicsHoles[physicsHoles.Count - 1].transform.localPosition.x + colliderWidth);

            //見えなくなったホールの中を空っぽにして、
            physicsHoles.Remove(head);

            head.ClearHole();
            physicsHoles.Add(head);
        }
    }
}
