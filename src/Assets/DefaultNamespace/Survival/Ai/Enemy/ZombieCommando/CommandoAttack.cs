/*
 * Runs one melee strike for the enemy. MeleeAttack reads its string parameters, starts the camera
 * shake and sets a flag that Update polls each frame. While that flag is set, Update levels the
 * body's pitch with a rotation tween and ends the action when the spot is blocked or the body is
 * below y 0. While damage is still pending, it also removes building pieces within 0.35 units and
 * hits the player once they are in range. Each end of the attack in Update fires EnemyActionDone
 * with the uid from SetUid. Stop reports the tally of removed pieces to analytics, and Pause and
 * Resume freeze tweens, audio and the shake.
 */
using Acme.Analytics;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using ModestTree;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
  public class CommandoAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
  {
    [SerializeField] AudioClip _attackSound = default;
    /// <summary>
    /// Seconds that StartTimerForNextAttack adds to Time.time; once that moment passes, Update ends
    /// the attack.
    /// </summary>
    [SerializeField] private float _timeToAttackRaft = default;

    [Inject] Movement _player;
    [Inject] Damage _damage;
    [Inject] DamageWithPosition _damageWithPosition;
    [Inject] EnemyActionDone _enemyActionDone = default;
    [Inject] Builder _builder = default;
    [Inject] AnalyticsManager _analytics = default;

    private AudioSource _audio;
        
    private float _attackDistance;
    private bool _isAttack = false;
    private int _damageToPlayer;
    /// <summary>
    /// Seconds between hits, stored as the reciprocal of the attack-speed parameter: a speed of 2
    /// gives 0.5.
    /// </summary>
    private float _timeToNextPlayerAttack;
    /// <summary>
    /// Time.time at which a landed hit ends the action; 0 means no end is scheduled.
    /// </summary>
    private float _countTime = 0f;
    private bool _isPause = false;

    /// <summary>
    /// Absolute deadline set by StartTimerForNextAttack, with 0 meaning off; CheckParameters clears
    /// it only when a fourth parameter is given.
    /// </summary>
    private float _timerForBeginAttack;
    private bool _isAttackPlayer;
    private Animator _cameraAnimator;
    private string _uid;

    /// <summary>
    /// Makes the fight.attack analytics event fire only for the first hit this component lands.
    /// </summary>
    bool _isAlreadyKickPlayer;

    /// <summary>
    /// Count of removed building pieces per element name, sent as the fight.damage event by Stop.
    /// </summary>
    Dictionary<string, int> _destroyedBuildings = new Dictionary<string, int>();


    /// <summary>
    /// Null parameters keep the previous range and rate, and keep the damage that was zeroed after
    /// the last hit, so such a call only restarts the shake and the attack flag.
    /// </summary>
    public void MeleeAttack(params string[] parameters)
    {
      CheckParameters(parameters);
      SetScreenAnim(true);

      _isAttack = true;
    }

    /// <summary>
    /// Expects at least three values: range, damage per hit and hits per second. Any further entry
    /// only switches on the mode where the attack ends as soon as the player is out of range. Fewer
    /// than three values or text that does not parse makes this throw.
    /// </summary>
    private void CheckParameters(string[] parameters)
    {
      if(parameters == null) {
        return;
      }
      _attackDistance = float.Parse(parameters[0]);
      _damageToPlayer = int.Parse(parameters[1]);
      _timeToNextPlayerAttack = 1 / float.Parse(parameters[2]);
      _countTime = 0;
      // Only the count of values matters here; the text of the fourth value is never read.
      _isAttackPlayer = parameters.Length > 3;
      if(_isAttackPlayer)
      {
        _timerForBeginAttack = 0;
      }

    }

    private void Update()
    {
      if (_isPause) return;

      if (_isAttack)
      {
        // eulerAngles.x is reported in 0 to 360, so a pitch above 25 degrees, including a tilt
        // just below 360, is tweened back to level over 0.7 s while yaw and roll are kept.
        if (transform.eulerAngles.x < -20 || transform.eulerAngles.x > 25) 
          transform.DORotate(new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z), 0.7f, RotateMode.Fast);

        // Something other than layers 10 or 18 or an object named Water overlapping the body, or a
        // height below y 0, ends the action.
        if (!IsCanMove() || transform.position.y < 0)
        {
          _isAttack = false;
          _countTime = 0;
          _enemyActionDone.Fire(_uid, TypeEndAction.Done);
          return;
        }
        // Once the deadline passes, the action ends, but with no return the damage checks below
        // still run this frame.
        if (_timerForBeginAttack !=0 && _timerForBeginAttack < Time.time)
        {
          
          _timerForBeginAttack = 0;
          _isAttack = false;
          _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        // Nonzero damage means the hit is still pending; it is zeroed after one hit, so each
        // MeleeAttack call with parameters deals damage at most once.
        if (_damageToPlayer != 0)
        {
          // Pieces are removed on every frame while the hit is pending, not only on the frame it
          // lands.
          KillExtraObjects();

          if (CheckPlayerNear())
          {
            Debug.Log("attack = " + _damageToPlayer);
            // The plain damage signal and the positional one below both fire with the same amount.
            _damage.Fire("Zombie", _damageToPlayer);

            if(!_isAlreadyKickPlayer)
            {
              _isAlreadyKickPlayer = true;
              _analytics.Event("fight.attack");
            }

            _damageWithPosition.Fire ("Zombie", _damageToPlayer, this.transform.position);
            _damageToPlayer = 0;
            // Schedules the end one interval later: with speed 2 at Time.time 10, the action ends
            // after 10.5.
            _countTime = _timeToNextPlayerAttack + Time.time;
          } 

          else if (_isAttackPlayer)
          {
            // With the fourth parameter set, a player out of range ends the action at once instead
            // of waiting.
            Debug.Log("1");
            _isAttack = false;
            _countTime = 0;
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
          }
        }
        else if(_countTime!=0 && Time.time > _countTime)
        {
          // The hit has landed and its interval has elapsed.
          _isAttack = false;
          _countTime = 0;
          _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }
      }
    }

    /// <summary>
    /// Returns false as soon as any collider within 0.1 units is on a layer other than 10 or 18 and
    /// is not named Water; an empty overlap counts as free.
    /// </summary>
    private bool IsCanMove()
    {
      Vector3 pos = transform.position;
      Collider[] colliders = Physics.OverlapSphere(pos, 0.1f);
      if (colliders.Length == 0)
      {
        Debug.Log("пусто");
        return true;
      }
      foreach (Collider collider in colliders)
      {
        if (collider.gameObject.layer != 10 && collider.gameObject.layer != 18 && collider.gameObject.name != "Water")
        {
          return false;
        }
      }
      return true;
    }

    public ConstructionInstance GetNearObject()
    {
      return null;
    }

    /// <summary>
    /// Removes through the Builder every construction on layer 0 within 0.35 units and counts it by
    /// element; colliders on other layers are left alone.
    /// </summary>
    void KillExtraObjects()
    {
      Collider[] colliders = Physics.OverlapSphere(transform.position, .35f);
      if (colliders.Length > 0)
      {
        foreach (Collider collider in colliders)
        {
          if (collider.gameObject.layer == 0)
          {
            var constructionInstance = collider.GetComponent<ConstructionInstance>();
            if(constructionInstance != null)
            {
              _builder.RemoveObject(constructionInstance.Uid);
              AddToAnalytics(constructionInstance.Element) ;
            }

          }
        }
      }
    }


    /// <summary>
    /// Takes the old count out and adds it back plus one, so the count for an element goes 1, 2, 3
    /// as its pieces fall.
    /// </summary>
    void AddToAnalytics(string element)
    {
      if (_destroyedBuildings.ContainsKey(element))
      {
        var count = _destroyedBuildings.GetValueAndRemove(element);
        _destroyedBuildings.Add(element, ++count);
      }
      else _destroyedBuildings.Add(element, 1);
    }

    /// <summary>
    /// Caches the main camera's Animator on first use; if the camera has none, the shake is skipped
    /// and the lookup is retried on the next call.
    /// </summary>
    void SetScreenAnim(bool cond)
    {
      if (_cameraAnimator == null)
      {
        _cameraAnimator = Camera.main.GetComponent<Animator>();
      }
      if (_cameraAnimator != null)
        _cameraAnimator.SetBool("Shaking", cond);
    }

    public void StartTimerForNextAttack()
    {
      _timerForBeginAttack = Time.time + _timeToAttackRaft;
    }

    public void SetUid(string uid)
    {
      _uid = uid;
    }

    public void StartAnimation(string uid, Action endAnimation = null)
    {
    }

    private bool CheckPlayerNear()
    {
      float dist = (transform.position - _player.transform.position).magnitude; 
      return dist <= _attackDistance;
    }


    /// <summary>
    /// Skipped while paused; the AudioSource is fetched on first use.
    /// </summary>
    private void PlaySound(AudioClip clip)
    {
      if (_isPause) return;
      if(_audio == null)
      {
        _audio = GetComponent<AudioSource>();
      }
      _audio.PlayOneShot(clip);
    }

    public void Listen()
    {

    }

    public void Unlisten()
    {
    }

    /// <summary>
    /// Sends a win result and the per-element tally; the tally is not cleared, so a later Stop call
    /// sends the running totals.
    /// </summary>
    public void Stop()
    {
      SetScreenAnim(false);
      _isAttack = false;

      _analytics.Event("fight.end", new Dictionary<string, object>() { { "result", "win" } });
      _analytics.Event("fight.damage", _destroyedBuildings);
    }

    public void Pause()
    {
      // this == null uses Unity's overloaded check, which catches a destroyed component that is
      // still referenced.
      if (this == null || gameObject == null) return;
      if (_isPause) return;
      // Pauses the DOTween tweens on this transform, such as the levelling rotation; Resume
      // restarts them with DOPlay.
      transform.DOPause();
      _isPause = true;
      SetScreenAnim(false);
      if (_audio != null)
      {
        _audio.Pause();
      }
    }

    public void Resume()
    {
      if (!_isPause) return;
      transform.DOPlay();
      _isPause = false;

      if (_audio != null)
      {
        _audio.UnPause();
      }
      // The shake comes back only if an attack was running when the pause began.
      if (_isAttack)
      {
        SetScreenAnim(true);
      }
    }
  }
}
