/*
 * Moves the enemy through its phases: swimming to the nearest building piece, climbing on, walking
 * toward the player, and breaking pieces that keep blocking it. Update runs one mode per frame in
 * a fixed priority: swim, then the climb wait, then the destroy timer, then walking. Each mode
 * reports its end by firing EnemyActionDone with the uid from SetUid. A blocked walk either
 * sidesteps to a random free point on a small ring or, after repeated contact with the same piece,
 * plays an attack animation and removes that piece through the Builder. Pause and Resume freeze
 * the Animator speed and the AudioSource.
 */
using Construct.Controllers;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{

  public class CommandoMove : MonoBehaviour, IEnemyMove, IEnemyAct
  {
    /// <summary>
    /// Base speed for swimming and walking; each StartAnimation("Swim") call shifts it by a random
    /// amount within 0.08 either way, and the shifts add up.
    /// </summary>
    [SerializeField] float _speed = default;
    [SerializeField] LayerMask _layerForAttack = default;
    /// <summary>
    /// Radius around the body in which any collider on _layerForAttack ends the swim.
    /// </summary>
    [SerializeField] float _distanceForDetectRaft = default;
    /// <summary>
    /// Seconds spent hitting a blocking piece before it is removed.
    /// </summary>
    [SerializeField] float _timeToDestroyObject = default;
    [SerializeField] AudioClip _swimSound = default;
    [SerializeField] AudioClip _jumpSound = default;
        
    Animator _animator;
    private AudioSource _audio;
    private Action _endAnimation;
    [Inject] EnemyActionDone _enemyActionDone = default;
    [Inject] PlayerLookAt _lookAt = default;
    [Inject] Construct.Model.BuilderHelper _builderHelper = default;
    [Inject] Movement _player = default;
    [Inject] Builder _builder = default;

    Vector3 _target;
    /// <summary>
    /// Multiplier from MoveToNearObject or MoveTo, applied to every movement step.
    /// </summary>
    float _acceleration;
    bool _moveToPlayer;
    bool _moveToPlayerOnRaft;
    /// <summary>
    /// Set while heading to a sidestep point from FindFreePlace.
    /// </summary>
    bool _isMoveZomb;
    /// <summary>
    /// Set while heading to the second, offset point after the first sidestep point is reached.
    /// </summary>
    bool _isMoveZomb2;
    string _uid;
    /// <summary>
    /// Time after which walking checks for ground below. It is set 0.4 s after the climb ends; 0
    /// means the climb has not finished yet.
    /// </summary>
    float _timeToCanFall;
    /// <summary>
    /// End time of the 1.25 s climb; 0 when not climbing.
    /// </summary>
    float _waitClimb;
    bool _isPause;
    float _timerDestroyObject;
    string _objectForDestroy;
    private float _movementSpeed;
    private float _attackRange;
    /// <summary>
    /// Next Time.time at which the swim checks for crowding, so the check runs about once a second.
    /// </summary>
    private float _onePerSecond = 0;
    /// <summary>
    /// True while swimming to a detour point away from other enemies.
    /// </summary>
    private bool _tempSwim;
    /// <summary>
    /// Contact count per piece uid; ContinueWalk creates it on first use.
    /// </summary>
    private Dictionary<string, int> _constuctionsNotAllowWalk;

    /// <summary>
    /// Ring offsets from the last FindFreePlace call, kept for gizmo drawing.
    /// </summary>
    Vector3[] _points;

    /// <summary>
    /// With no parameters the old values stay. Otherwise both are reset to 1 and then overwritten
    /// by TryParse, which writes 0 when the text fails to parse; the range stays 1 if only one
    /// value is given.
    /// </summary>
    public void Idle(params string[] parameters)
    {
      if (parameters.Length == 0)
        return;

      _movementSpeed = 1;
      _attackRange = 1;

      float.TryParse(parameters[0], out _movementSpeed);
      if (parameters.Length > 1)
        float.TryParse(parameters[1], out _attackRange);
    }

    public void Move(Vector3 point, float time)
    {
    }

    /// <summary>
    /// Fires the Animator trigger named by uid. Climb also sets the climb deadline and moves the
    /// body 0.4 units against the normalized _target vector over 1.25 s.
    /// </summary>
    public void StartAnimation(string uid, Action endAnimation)
    {
      _endAnimation = endAnimation;

      GetAnimator().SetTrigger(uid);
      if (uid == "Climb")
      {
        _waitClimb = Time.time + 1.25f;
        transform.DOMove(transform.position - _target.normalized * .4f, 1.25f);
      }
      if(uid == "Swim")
      {
        _speed += UnityEngine.Random.Range(-0.08f, 0.08f);
      }
    }

    /// <summary>
    /// Sets the Animator's Action integer. Index 0 starts the looping swim sound, and index 4
    /// shifts the body 0.5 units toward negative x over 0.5 s.
    /// </summary>
    public void StartAnimation(int index, Action endAnimation)
    {
      _endAnimation = endAnimation;
      GetAnimator().SetInteger("Action", index);
      if (index == 0)
      {
        PlaySoundLoop(_swimSound);
      }
      if(index == 4)
      {
        transform.DOMoveX(transform.position.x - .5f, 0.5f);
      }

      Debug.Log(index);
    }



    /// <summary>
    /// The swim target is 0.2 below the chosen piece's point. When no piece is found, GetNearObject
    /// returns negative infinity and the action is handed back with AddAction instead of swimming.
    /// The returned GameObject is always null.
    /// </summary>
    public GameObject MoveToNearObject(float acceleration, Action endMove)
    {

      _acceleration = acceleration;
      _target = GetNearObject();
      _target += Vector3.down * .2f;
   
      if (float.IsNegativeInfinity(_target.x))
      {
        _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
      }
      else {
        _moveToPlayer = true;
      }
      return null;
    }

    /// <summary>
    /// Switches to walking: clears the sidestep state, snaps the height to 0.082 and lets Update
    /// call PlayerAttack each frame.
    /// </summary>
    public void MoveTo(float acceleration, Action startAttack = null)
    {
      _isMoveZomb = false;
      _isMoveZomb2 = false;
      transform.position = new Vector3(transform.position.x, 0.082f, transform.position.z);
      _moveToPlayerOnRaft = true;
      _acceleration = acceleration;     
    }

    public void SetUid(string uid)
    {
      _uid = uid;
    }

    public void Listen()
    {
    }

    public void Unlisten()
    {
    }

    /// <summary>
    /// Stops walking and any pending piece removal; a swim or climb already under way is not
    /// cleared.
    /// </summary>
    public void Stop()
    {
      _moveToPlayerOnRaft = false;
      _timerDestroyObject = 0;
    }

    public void Pause()
    {
      Debug.Log("PAUSE");
      if (_isPause) return;
      var animator = GetAnimator();
      if (animator != null)
      {
        animator.speed = 0;
      }

      _isPause = true;

      if (_audio != null)
      {
        _audio.Pause();
      }

    }

    /// <summary>
    /// Caches the Animator; the Unity null checks keep it from reading a destroyed object.
    /// </summary>
    Animator GetAnimator()
    {
      if(this != null && gameObject != null && _animator == null)
      {
        _animator = GetComponent<Animator>();
      }
     
      return _animator;
    }

    public void Resume()
    {
      Debug.Log("RESUME");
      if (!_isPause) return;

      var animator = GetAnimator();
      if (animator != null)
      {
        animator.speed = 1;
      }
      _isPause = false;

      if (_audio != null)
      {
        _audio.UnPause();
      }

    }

    private void PlaySound(AudioClip clip)
    {
      if (_isPause) return;
      if (_audio == null)
      {
        _audio = GetComponent<AudioSource>();
      }

      _audio.PlayOneShot(clip);
    }

    /// <summary>
    /// Unlike PlaySound, this plays even while paused.
    /// </summary>
    private void PlaySoundLoop(AudioClip clip)
    {
      if (_audio == null)
      {
        _audio = GetComponent<AudioSource>();
      }
      _audio.clip = clip;
      _audio.loop = true;
      _audio.Play();
    }


    /// <summary>
    /// A running swim hides the climb timer, the destroy timer and walking, because the modes are
    /// checked in this order.
    /// </summary>
    private void Update()
    {
      if (_isPause) return;
      if (_moveToPlayer)
      {
        RaftAttack();
      }
      else if (_waitClimb != 0)
      {
        if (_waitClimb < Time.time)
        {
          _waitClimb = 0;
          _enemyActionDone.Fire(_uid, TypeEndAction.Done);
          // Ground checks in PlayerAttack start 0.4 s after the climb ends.
          _timeToCanFall = Time.time + .4f;
        }
      }
      else if (_timerDestroyObject != 0)
      {
        // Once the hitting time is over, removes the stored piece, switches to the Move animation
        // and resumes walking.
        if (_timerDestroyObject < Time.time)
        {
          _timerDestroyObject = 0;
          _builder.RemoveObject(_objectForDestroy);
          StartAnimation("Move", null);
          _moveToPlayerOnRaft = true;
        }
      }
      else if (_moveToPlayerOnRaft)
      {
        PlayerAttack();
      }
    }

    /// <summary>
    /// Each frame it falls if the ground is gone, stops when the player is in reach, and otherwise
    /// walks toward a sidestep point or straight at the player.
    /// </summary>
    private void PlayerAttack()
    {
      // No collider on _layerForAttack in a 0.4 sphere half a unit below means no floor. The enemy
      // then sinks to y -1.8 over 0.5 s and asks for AddAction.
      if (!_moveToPlayer && _timeToCanFall != 0 && _timeToCanFall < Time.time && NotFoundationForZomb())
      {
        _timeToCanFall = Time.time + .01f;
        _moveToPlayerOnRaft = false;
        StartAnimation("Fall", null);
        transform.DOMoveY(-1.8f, 0.5f).OnComplete(() =>
        {
          _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
        });

        return;
      }

      // Range is checked only when the spot is free. IsCanMove can also start the destroy phase as
      // a side effect.
      if (IsCanMove())
      {
        var dist = (_player.transform.position - transform.position);
        // The 0.1 margin stops the enemy just inside AttackRange: with range 1, it stops once
        // closer than 0.9.
        if (dist.magnitude < _attackRange - .1f)
        {
          _enemyActionDone.Fire(_uid, TypeEndAction.Done);
          _moveToPlayerOnRaft = false;
          return;
        }
      }

      if (_isMoveZomb)
      {
        // Exact equality works because MoveTowards lands exactly on the target once the remaining
        // distance fits in one step.
        if (transform.position == _target)
        {
          if (UnityEngine.Random.Range(0, 2) == 0)
          {
            // Cos and Sin of 1.57 are about 0 and 1, so x barely changes and z moves by about +0.4
            // here, or about -0.4 in the other branch.
            _target += new Vector3(.4f * Mathf.Cos(1.57f), _target.y, .4f * Mathf.Sin(1.57f));
          }
          else
          {
            _target += new Vector3(.4f * Mathf.Cos(-1.57f), _target.y, .4f * Mathf.Sin(-1.57f));
          }
          _isMoveZomb = false;
          _isMoveZomb2 = true;
        }
        else
        {
          MoveZomb();
        }
      }
      else
      {
        if (_isMoveZomb2)
        {
          if (transform.position == _target)
          {
            _isMoveZomb2 = false;
          }
          else
          {
            Moving();
          }
        }
        else
        {
          // Aims at the player's x and z but keeps the body's own height, so the walk stays level.
          _target = new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z);

          Moving();
        }
      }
    }

    bool NotFoundationForZomb()
    {
      var colliders = Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.4f, (int)_layerForAttack);
      return colliders.Length == 0;
    }

    /// <summary>
    /// When blocked, asks FindFreePlace for a sidestep point; if none is found it returns the
    /// current position and nothing changes this frame.
    /// </summary>
    void Moving()
    {
      if (IsCanMove())
      {
        MoveZomb();
      }
      else
      {
        _target = FindFreePlace();
        if (_target != transform.position)
        {
          _isMoveZomb2 = false;
          _isMoveZomb = true;
        }
      }
    }

    void MoveZomb()
    {
      // Step is movement speed × speed × deltaTime × acceleration: for example 1 × 2 × 0.02 × 1
      // moves 0.04 units this frame.
      var distance = _movementSpeed * _speed * Time.deltaTime * _acceleration;
      transform.position = Vector3.MoveTowards(transform.position, _target, distance);
      transform.LookAt(_target);
    }

    /// <summary>
    /// Uses the same layer and name rule as the attack's check but with radius 0.13. A blocking
    /// construction is counted in ContinueWalk. On the eighth contact, the destroy phase starts:
    /// walking stops, Action 3 plays, the body turns to the piece and the timer is set.
    /// </summary>
    private bool IsCanMove()
    {
      Vector3 pos = transform.position;
      Collider[] colliders = Physics.OverlapSphere(pos, 0.13f);
      if (colliders.Length == 0)
      {
        Debug.Log("пусто");
        return true;
      }
      foreach (Collider collider in colliders)
      {
        if (collider.gameObject.layer != 10 && collider.gameObject.layer != 18 && collider.gameObject.name != "Water")
        {
          var constr = collider.GetComponent<Construct.Model.ConstructionInstance>();
          if (constr != null)
          {
            Debug.Log("obj=" + constr.Uid);
            if (!ContinueWalk(constr.Uid))
            {
              _moveToPlayerOnRaft = false;
              StartAnimation(3, null);
              _objectForDestroy = constr.Uid;
              transform.DOLookAt(collider.transform.position, .75f);
              _timerDestroyObject = Time.time + _timeToDestroyObject;
            }
          }
          // Any blocker, construction or not, reports the spot as not free, and the loop stops at
          // the first one.
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// First contact stores 0 and each later contact adds 1. When the count reaches 7, which is the
    /// eighth contact, the entry is removed and false is returned, so that piece's count starts
    /// over.
    /// </summary>
    bool ContinueWalk(string constr)
    {
      if (_constuctionsNotAllowWalk == null)
      {
        _constuctionsNotAllowWalk = new Dictionary<string, int>();
      }
      if (_constuctionsNotAllowWalk.ContainsKey(constr))
      {
        _constuctionsNotAllowWalk[constr]++;
        if (_constuctionsNotAllowWalk[constr] >= 7)
        {
          _constuctionsNotAllowWalk.Remove(constr);
          return false;
        }
        else
          return true;
      }
      else
      {
        _constuctionsNotAllowWalk.Add(constr, 0);
        return true;
      }
    }

    /// <summary>
    /// Makes up to 50 random picks among 10 ring offsets of radius 0.5. Each pick casts a 0.4-long
    /// ray from 0.3 above the body along the offset. The first clear direction returns that ring
    /// point at the body's height.
    /// </summary>
    Vector3 FindFreePlace()
    {
      Vector3 heightForRaycast = transform.position + Vector3.up * 0.3f;
      Vector3[] points = GetPoints(.5f);
      _points = points;

      for (int i = 0; i < points.Length * 5; i++)
      {
        int index = UnityEngine.Random.Range(0, points.Length);
        Vector3 point = points[index] + heightForRaycast;

        if (!Physics.Raycast(heightForRaycast, points[index], 0.4f))
        {
          return new Vector3(point.x, transform.position.y, point.z);
        }
      }
      Debug.Log("нужно рушить, идти некуда");
      return transform.position;
    }

    /// <summary>
    /// Draws the last ring offsets as yellow spheres around the body, with green lines joining
    /// neighbours and the last point wrapping back to the first.
    /// </summary>
    void OnDrawGizmos()
    {
      if (_points == null || _points.Length == 0) return;
      for (int i = 0; i < _points.Length; i++)
      {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(_points[i] + transform.position, 0.25f);
        Gizmos.color = Color.green;

        Vector3 nextPoint;
        if (i != _points.Length - 1)
        {
          nextPoint = _points[i + 1];
        }
        else nextPoint = _points[0];

        Gizmos.DrawLine(_points[i], nextPoint);
      }
    }

    /// <summary>
    /// Ten points spaced 36 degrees apart on a flat circle: index 0 is at (radius, 0, 0) and index
    /// 5 at (-radius, 0, 0).
    /// </summary>
    Vector3[] GetPoints(float radius)
    {
      Vector3[] points = new Vector3[10];
      float step = 2 * Mathf.PI / points.Length;

      for (int i = 0; i < points.Length; i++)
      {
        float angle = step * i;
        points[i] = new Vector3(Mathf.Cos(angle) * radius, 0, Mathf.Sin(angle) * radius);
      }
      return points;
    }

    void RaftAttack()
    {
      var distance = _speed * Time.deltaTime * _acceleration;

      // The target is held at or below y -0.35 while swimming.
      if (_target.y > -0.35) _target = new Vector3(_target.x,-0.35f, _target.z);
      transform.position = Vector3.MoveTowards(transform.position, _target, distance);
      transform.LookAt(_target);

      // Once a second, if the Enemy-layer sphere finds more than one collider, the enemy detours.
      // It moves 2.5 to 4.5 units toward -x and 2.5 to 5.5 units along z, with the side picked at
      // random, at y -0.5. It also clears an Action value of 5.
      if (_onePerSecond < Time.time)
      {
        Collider[] enemyColliders = Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.8f, LayerMask.GetMask("Enemy"));
        if(enemyColliders.Length > 1)
        {
          _tempSwim = true;
          int index = UnityEngine.Random.Range(0, 2);
          if(index == 0)
          {
            _target = transform.position + Vector3.left * UnityEngine.Random.Range(2.5f, 4.5f) + Vector3.back * UnityEngine.Random.Range(-5.5f, -2.5f);
          }
          else
          {
            _target = transform.position + Vector3.left * UnityEngine.Random.Range(2.5f, 4.5f) + Vector3.back * UnityEngine.Random.Range(2.5f, 5.5f);
          }
          _target = new Vector3(_target.x, -0.5f, _target.z);
          if(GetAnimator().GetInteger("Action") == 5)
          {
            GetAnimator().SetInteger("Action", -1);
          }
        }
        _onePerSecond = Time.time + 1;
      }

      // Within 0.1 of the detour point, it retargets the nearest piece 0.5 higher; the clamp above
      // then pulls that y of 0.35 back to -0.35.
      if (_tempSwim)
      {
        var temp = transform.position - _target;
        if (temp.magnitude < .1f)
        {
          _target = GetNearObject() + Vector3.up * 0.5f;
          _tempSwim = false;
        }
      }

      // The swim ends when any attackable collider is within _distanceForDetectRaft or the target
      // is reached.
      var colliders = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, (int)_layerForAttack);
      if (colliders.Length > 0)
      {

        Debug.Log("EndSwim");
        OnEndMove();
      }
      else
      {
        if (transform.position == _target)
        {
          OnEndMove();
        }
      }
    }

    /// <summary>
    /// Turns to look 0.3 above the target over 0.5 s and reports Done.
    /// </summary>
    void OnEndMove()
    {
      _moveToPlayer = false;
      transform.DOLookAt(_target + UnityEngine.Vector3.up * .3f, 0.5f);
      _enemyActionDone.Fire(_uid, TypeEndAction.Done);
    }

    /// <summary>
    /// Keeps only colliders on _layerForAttack within 200 units that sit at exactly y 0. The
    /// closest one with a ConstructionInstance and no wall per HasWall wins; otherwise the closest
    /// overall is used. Returns its x and z at y -0.15, or negative infinity if none is found.
    /// </summary>
    public Vector3 GetNearObject()
    {

      Collider[] colliders = Physics.OverlapSphere(transform.position, 200, (int)_layerForAttack);
      if (colliders.Length > 0)
      {

        var cols = colliders.ToList().FindAll(f => f.transform.position.y == 0);
        
        if(cols == null || cols.Count == 0) return Vector3.negativeInfinity;

        var arr = cols.OrderBy(f => Vector3.Distance(f.transform.position, transform.position));
        var target = arr.FirstOrDefault();

        foreach (var item in arr)
        {
          var constr = item.GetComponent<Construct.Model.ConstructionInstance>();
          if (constr != null && !_builderHelper.HasWall(item.transform.position))
          {
            target = item;
            break;
          }
        }

        if(target != null)
        {
          return new Vector3(target.transform.position.x, -0.15f, target.transform.position.z);
        }

        return Vector3.negativeInfinity;
      }
      Debug.Log("[SwimmerMove] Error find object for attack");
      return Vector3.negativeInfinity;
    }

    /// <summary>
    /// Invokes the end callback stored by the last StartAnimation call; a null callback is skipped.
    /// </summary>
    public void EndJump()
    {
      Debug.Log("END JUMP!!!!!!!!!!!!!!!!!");
      if (_endAnimation != null)
      {
        _endAnimation();
      }
    }

    public void PlayJumpWater()
    {
      if (_jumpSound != null)
      {
        PlaySound(_jumpSound);
      }
    }
  }
}
