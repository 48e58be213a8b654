/*
 * Runs exploration mode. On the first Update it puts its state machine into FreeMovement for
 * explorationUnit, then ticks the machine every frame.
 */
using UnityEngine;

public class ExplorationManager : Singleton<ExplorationManager>
{
	public Unit explorationUnit;

	[Header("Sound Effects")]
	public AudioSource commandChanged;
	public AudioSource commandSubmitted;
	public AudioSource commandCancelled;

	private StateMachine<GameState> stateMachine = new StateMachine<GameState>();

	private bool isStarted = false;

	protected ExplorationManager() 
	{
	}	
	
	void Awake()
	{
		if(!explorationUnit)
		{
			Debug.LogError("Exploration Mode has no unit set");
		}
	}

	void Update()
	{
		// Entering in Update rather than Awake means every object's Awake has already run.
		if(!isStarted)
		{
			stateMachine.GetState<FreeMovement>().Enter(explorationUnit);
			isStarted = true;
		}

		stateMachine.Tick();
	}
}
