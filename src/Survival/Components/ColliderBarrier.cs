/*
 * Blocks the player until a raft foundation lies beneath the barrier or game progress makes it
 * unnecessary. Start destroys the barrier in sandbox mode, after the tutorial, after more than two
 * launches, or once a Radar is crafted. Otherwise it checks a downward ray every 0.2 seconds. A
 * player entering the trigger raises a timer event message.
 */
using Survival;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

public class ColliderBarrier : MonoBehaviour
{
	[Inject] private TutorialDone _onTutorialDone;
	[Inject] private Statistics.StatisticsManager _statistics;
    [Inject] private EventMessage _eventMessage;

    [SerializeField] private Collider _collider;
	[SerializeField] private Collider _trigger;

	private int _foundationLayer;
	private float _startTime;
	private float _updateTime = 0.2f;

	private void Start()
	{
		if (Save.SaveGameManager.SandboxEnabled)
		{
			Destroy(gameObject);
			return;
		}
		// Any exception during setup removes the barrier rather than leaving it half initialised.
		try
		{
			_startTime = Time.timeSinceLevelLoad;

			if (_onTutorialDone != null)
				_onTutorialDone.Listen(DestroyBarrier);

			if (Quests.EventQuestStarter.TutorialDone ||
				_statistics.Get("player.gameLaunch") > 2 ||
				_statistics.Get("craft.item.Radar") > 0)
			{
				DestroyBarrier();
				return;
			}

			_foundationLayer = LayerMask.NameToLayer("Foundation");

			CheckFoundationRay();
		}
		catch
		{
			DestroyBarrier();
		}
	}

	private void Update()
	{
		if (Time.timeSinceLevelLoad - _startTime >= _updateTime)
		{
			CheckFoundationRay();
			_startTime = Time.timeSinceLevelLoad;
		}
	}

	private void CheckFoundationRay()
	{
		if (!_collider)
			return;

		if (_statistics.Get("craft.item.Radar") > 0)
			DestroyBarrier();

		RaycastHit hit;
		// The ray starts at the barrier and points straight down with no length limit; only a hit
		// on a thatch or wooden foundation removes the barrier.
		Physics.Raycast(transform.position, Vector3.down, out hit);

		if (hit.collider != null && hit.collider.gameObject.layer == _foundationLayer)
		{
			var ci = hit.collider.GetComponent<Construct.Model.ConstructionInstance>();
			if (ci)
			{
				if (ci.Element.Equals("ThatchFoundation") || ci.Element.Equals("WoodenFoundation"))
				{
					DestroyBarrier();
					return;
				}
			}
		}

		// When no qualifying foundation is found, both colliders are re-enabled on each check.
		if (!_collider.enabled)
			_collider.enabled = true;
		if (!_trigger.enabled)
			_trigger.enabled = true;
	}

	private void DestroyBarrier()
	{
		if (this == null || gameObject== null)
			return;

		// Unsubscribing keeps the tutorial signal from calling back into a destroyed object.
		if (_onTutorialDone != null && _onTutorialDone.Contains(DestroyBarrier))
			_onTutorialDone.Unlisten(DestroyBarrier);

		Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other == null || other.gameObject == null)
			return;
		
		if (other.gameObject.CompareTag("Player"))
        _eventMessage?.Fire("ColliderBarrier", Survival.Windows.EventMessageType.Timer);
    }
}
