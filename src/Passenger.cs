/*
 * Moves a passenger that wanders sideways until it is set to take transport; then, whenever the
 * angkot is not invincible, it walks through its Routes to the angkot's door. Reaching the door
 * fires OnArived, which Start wires to Angkot.Damaged, and hands the passenger back to its
 * manager; Respawn resets the route for reuse.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class Passenger : MonoBehaviour
{
    /// <summary>
    /// Pass tap position and point
    /// </summary>
    public UnityAction<Vector2, long> OnArived = delegate(Vector2 tapPosition, long capacity) { };

    public Angkot AngkotInstance;
    public PassengerManager Manager;

    public float Speed = 3f;
    public float IdleSpeed = 1f;
    public float IdleSpeedY = 0.3f;
    public float OutOfBoundRange = 4f;
    public Transform[] Routes = new Transform[0];

    [Header("Data")]
    public int Capacity;
    public bool IsTakeTransportation;
    public PassengerVisual DynamicVisual;
    public PassengerVisualStatic StaticVisual;

    public float MaxIdleY = -0.2f;
    public float MinIdleY = -0.6f;

    private bool _isHeadingRight;
    private float _targetIdleY;
    private int _routeIdx;

    private void Awake()
    {
        _isHeadingRight = UnityEngine.Random.Range(0, 2) == 0;
    }

    private void Start()
    {
        SwitchDirection();
        // Subscribed once in Start, so Capacity reaches Damaged as its point value.
        OnArived += AngkotInstance.Damaged;
    }

    public void Respawn()
    {
        _routeIdx = 0;

        if (DynamicVisual != null)
        {
            DynamicVisual.RandomizeVisual();
        }

        if (StaticVisual != null)
        {
            StaticVisual.RandomizeVisual();
        }
    }

    private void Update()
    {
        Vector3 pos = transform.position;

        if (AngkotInstance != null && IsTakeTransportation && !AngkotInstance.IsInvincible)
        {
            bool isArived = true;
            Transform dest = AngkotInstance.Door;
            // Route points come first; only reaching the door counts as arrival.
            if (Routes.Length > 0 && _routeIdx < Routes.Length)
            {
                dest = Routes[_routeIdx];
                isArived = false;
            }

            Vector3 distVect = dest.position - pos;
            distVect.z = 0;
            float moveDist = Speed * Time.deltaTime;

            // Snaps to the target when this frame's step would overshoot. For example, speed 3 at
            // 0.02 s moves 0.06, so anything nearer than that is reached this frame.
            if (moveDist > distVect.magnitude)
            {
                pos = dest.position;
                if (isArived)
                {
                    Arived();
                }
                else
                {
                    _routeIdx++;
                }
            }
            else
            {
                Vector3 moveVect = distVect.normalized * moveDist;
                pos += moveVect;
            }

            Vector3 scale = transform.localScale;
            // Negative x scale faces right, matching the idle branch.
            scale.x = distVect.x > 0 ? -1 : 1;
            transform.localScale = scale;
        }
        else
        {
            pos += (_isHeadingRight ? 1 : -1) * Vector3.right * IdleSpeed * Time.deltaTime;

            // Only free walkers bounce at plus or minus OutOfBoundRange; one waiting on an
            // invincible angkot keeps drifting unclamped.
            if (!IsTakeTransportation)
            {
                if (pos.x > OutOfBoundRange)
                {
                    SwitchDirection();
                    pos.x = OutOfBoundRange;
                }
                else if (pos.x < -OutOfBoundRange)
                {
                    SwitchDirection();
                    pos.x = -OutOfBoundRange;
                }
            }

            Vector3 scale = transform.localScale;
            scale.x = _isHeadingRight ? -1 : 1;
            transform.localScale = scale;
        }

        // Depth follows height: y -0.5 gives z -1.5, so lower passengers get smaller z.
        pos.z = pos.y - 1;
        transform.position = pos;
    }

    private void SwitchDirection()
    {
        _isHeadingRight = !_isHeadingRight;

        // Reschedules itself every 1 to 3 s from the first call in Start, so the wandering
        // direction keeps flipping at random intervals.
        Invoke("SwitchDirection", UnityEngine.Random.Range(1f, 3f));
    }

    private void Arived()
    {
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);
        OnArived(pos, Capacity);
        Manager.ReturnPassenger(this);
    }
}
