/*
 * Drives a ship vehicle that belongs to a port entity. Init gives it its port, and the ship counts
 * as unlocked once the player's level reaches that port's level. StartShip puts it at the start of
 * its first path, and the camera follows it two seconds later. PathBegin and PathDone switch
 * wiggle, tilt, the particle effect and the flight sound. PathDone also settles whether the ship
 * is available. OnMove smooths its facing along the path.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;


public class FlyingShip : Vehicle, IEntityView, IClickable
{
    /// <summary>
    /// Holds the ship that ran Awake last.
    /// </summary>
    public static FlyingShip instance;

    protected virtual EntityPort Port
    {
        get
        {
            return port;
        }
        set
        {
            port = value;
        }
    }

    [SerializeField]
    protected BezierPath pathFirst;
    [SerializeField]
    protected ParticleSystem Effect;

    private EntityPort port;

    public float defaultSpeed = 5f;
    public float speedUpSpeed = 10f;
    private Vector3 lookVector = Vector3.zero;
    private Coroutine soundRoutine;

    public override bool unlocked
    {
        get
        {
            // With a port level of 5, the ship is unlocked once the current player reaches level
            // 5.
            return Port.Level <= Player.Current.level;
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        // Subscribed here and removed in OnDestroy.
        Player.OnAfterLoaded += PlayerOnOnAfterLoaded;
        
        instance = this;
    }
    
    public void Init(EntityBase _base, EntityData _data)
    {
        Port = _base as EntityPort;
    }

    public IEnumerator PlayEffect()
    {
        yield return new WaitForSeconds(2);
        Effect.Play();
    }

    protected void OnDestroy()
    {
        Port = null;
        Player.OnAfterLoaded -= PlayerOnOnAfterLoaded;
    }
    
    private void PlayerOnOnAfterLoaded(Player player, bool b)
    {
        // After a load reported with true, Start runs again and stops the effect.
        if(b)
            Start();
    }

    protected override void Start()
    {
        base.Start();
        Effect.Stop();
    }

    public void StartShip()
    {
		// The ship jumps to the first point of pathFirst before Set hands it the node list.
		transform.position = pathFirst[0];
        Set(pathFirst.nodes);
        StartCoroutine(ShowShip());
    }

    private IEnumerator ShowShip()
    {
        yield return new WaitForSeconds(2f);

        GameCamera.instance.Zoom(GameCamera.ZoomLevel.One);
        GameCamera.instance.Follow(transform);
    }

    public void OnTap()
    {
        // Taps do nothing while another player's city is shown, without a port, or while the ship
        // is locked.
        if (!Player.Active.IsCurrent() || Port == null)
            return;

        if (!unlocked)
            return;

        Port.OnSelect(true);
    }

    protected override void PathBegin()
    {
        ToggleWiggle(false);
        ToggleTilt(false);

        StartCoroutine(PlayEffect());
        // The sound of an earlier departure that is still running is stopped.
        this.StopCoroutine(ref soundRoutine);
        // The flight sound starts after 1 second when the ship is available and after 11 seconds
        // otherwise.
        soundRoutine = StartCoroutine(available ? PlaySound(1) : PlaySound(11));

        base.PathBegin();
    }

    protected override void PathDone()
    {
        Effect.Stop();

        // Resets any speed set by SpeedUp.
        speed = defaultSpeed;

        ToggleWiggle(true);
        // When the finished path was not a trip back, the ship becomes available, OnReturn runs
        // and its collider is enabled. After a trip back it stays unavailable and both direction
        // flags are cleared.
        available = !IsGoingBack;
        if (!available)
        {
            IsGoingBack = false;
            IsPathReversed = false;
        }
        else
        {
            OnReturn();
			collider.enabled = true;
        }
    }

    IEnumerator PlaySound(int delayBeforeStart = 0)
    {
        yield return new WaitForSeconds(delayBeforeStart);
        AudioController.Play("shipFly");
        // The sound is stopped 3.9 seconds after it starts.
        yield return new WaitForSeconds(3.9f);
        AudioController.Stop("shipFly");
    }

    /// <summary>
    /// Puts the ship at the first node of its current path at the faster speed and summons it with
    /// 0 before setting ReturnTime to -1.
    /// </summary>
    public void SpeedUp(Vehicle.EventHandler onReturn = null)
    {
        speed = speedUpSpeed;
        gameObject.transform.position = path.nodes[0].position;
        Summon(onReturn, 0);
        ReturnTime = -1;
    }

    protected override void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation)
    {
        
        Vector3 _v = _positionCurrent - _positionPrevious;
        Vector3 lookV = _v.normalized;
        // Each move turns the facing 20% toward the new direction. Facing +x and moving along +z
        // gives (0.8, 0, 0.2) after one step, and LookRotation uses that vector's direction.
        lookVector = Vector3.Lerp(lookVector, lookV, 0.2f);
        _trans.localRotation = Quaternion.LookRotation(lookVector, Vector3.up);
    }

}
