/*
 * Controls gameplay in the scene. Start creates the cursor from a prefab. On the first Update it
 * restores saved unit progress when ProgressManager has a backup and then enters the IntroCutscene
 * state. After that it ticks its state machine every frame.
 */
using UnityEngine;

public class GameplayManager : Singleton<GameplayManager>
{
	[Header("Cursor Data")]
	public GameObject	cursorPrefab;

	[Header("Sound Effects")]
	public AudioSource	commandChanged;
	public AudioSource	commandSubmitted;
	public AudioSource	commandCancelled;

	[Header("Other")]
	public GameObject	highlightPrefab;
	public GameObject	AITargetPrefab;
	public float selectTargetSpeed=0.8f;
	public float nextTurnSpeed=1.5f;

	public bool skipCombatScape = true;

	private Cursor		_cursor;

	private bool isStarted = false;

	private StateMachine<GameState> stateMachine = new StateMachine<GameState>();

	public Cursor Cursor
	{
		// Logs an error but still returns null when no cursor exists.
		get 
		{
			if(!_cursor)
			{
				Debug.LogError("Cursor not found");
			}

			return _cursor;
		}
	}

	protected GameplayManager() {}	
	
	void Start()
	{
		GameObject cursorObj = Instantiate(cursorPrefab);

		if(cursorObj)
		{
			_cursor = cursorObj.GetComponent<Cursor>();
		}
	}

	void Update()
	{
		if(!isStarted)
		{
			//if waiting for continue, try to restore state
			if(Singleton<ProgressManager>.Instance.IsRestorable())
			{
				Singleton<ProgressManager>.Instance.RestoreState();
			}

			stateMachine.GetState<IntroCutscene>().Enter();
			isStarted = true;
		}

		stateMachine.Tick();
	}
}
