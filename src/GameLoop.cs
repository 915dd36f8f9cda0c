/*
 * Runs the game's top-level flow as a table-driven state machine. Awake fills a dictionary that
 * maps (current state, command) pairs to the next state and an action, and the static
 * ExecuteCommand sends each command through the single registered instance. If no entry matches,
 * the command is only logged. If one matches, PreviousState is recorded, CurrentState is updated,
 * and then the action runs. Each action forwards to the GameManager on the same GameObject, so by
 * the time it runs it sees the new CurrentState and the state it came from in PreviousState.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLoop : MonoBehaviour
{
	/// <summary>
	/// A lookup key compared by value, so a new key built in executeCommand finds the entry added
	/// in Awake. Without the Equals and GetHashCode overrides, the lookup would compare references
	/// and never match.
	/// </summary>
	private class StateTransition
	{
		private readonly GameState CurrentState;
		private readonly GameCommand Command;
		
		public StateTransition(GameState currentState, GameCommand command)
		{
			CurrentState = currentState;
			Command = command;
		}
		
		public override int GetHashCode()
		{
			// Pairs with swapped hash values land on the same hash, but Equals still tells them
			// apart by comparing each field.
			return 17 + 31 * CurrentState.GetHashCode() + 31 * Command.GetHashCode();
		}
		
		public override bool Equals(object obj)
		{
			StateTransition other = obj as StateTransition;
			return other != null && this.CurrentState == other.CurrentState && this.Command == other.Command;
		}
	}
	
	private class TransitionResult
	{
		public readonly GameState NewState;
		public readonly System.Action Action;
		
		public TransitionResult(GameState newState, System.Action action)
		{
			NewState = newState;
			Action = action;
		}
	}
	
	/// <summary>
	/// Holds one entry per allowed (state, command) pair. Dictionary.Add throws on a duplicate key,
	/// so each pair can be registered only once.
	/// </summary>
	private Dictionary<StateTransition, TransitionResult> transitions;
	
	/// <summary>
	/// Set in Awake, and the last GameLoop to wake becomes the target of ExecuteCommand.
	/// </summary>
	private static GameLoop instance;
	
	public static GameState CurrentState { get; private set; }
	public static GameState PreviousState { get; private set; }
	
	private GameManager manager;
	
	void Awake()
	{
		instance = this;
		
		transitions = new Dictionary<StateTransition, TransitionResult>();
		
		transitions.Add(
			new StateTransition(GameState.TitleScreen, GameCommand.ShowIntro), 
			new TransitionResult(GameState.Intro, showIntro));
		
		transitions.Add(
			new StateTransition(GameState.TitleScreen, GameCommand.ShowSetup), 
			new TransitionResult(GameState.Setup, showSetup));
		
		transitions.Add(
			new StateTransition(GameState.Setup, GameCommand.ShowIntro),
			new TransitionResult(GameState.Intro, showIntro));

		transitions.Add(
			new StateTransition(GameState.Intro, GameCommand.EnterCabin), 
			new TransitionResult(GameState.Cabin, enterCabin));
		
		transitions.Add(
			new StateTransition(GameState.Cabin, GameCommand.StartGame), 
			new TransitionResult(GameState.Started, startGame));
		
		transitions.Add(
			new StateTransition(GameState.Started, GameCommand.Pause), 
			new TransitionResult(GameState.Paused, pause));

		// A self-transition: the state stays Started, but the action still runs and PreviousState
		// becomes Started.
		transitions.Add(
			new StateTransition(GameState.Started, GameCommand.SwitchLevel), 
			new TransitionResult(GameState.Started, switchLevel));

		transitions.Add(
			new StateTransition(GameState.Started, GameCommand.Die), 
			new TransitionResult(GameState.Died, die));
						
		transitions.Add(
			new StateTransition(GameState.Paused, GameCommand.Resume), 
			new TransitionResult(GameState.Started, resume));
		
		transitions.Add(
			new StateTransition(GameState.Paused, GameCommand.EnterCabin), 
			new TransitionResult(GameState.Cabin, enterCabin));
		
		transitions.Add(
			new StateTransition(GameState.Died, GameCommand.Revive), 
			new TransitionResult(GameState.Started, revive));
		
		transitions.Add(
			new StateTransition(GameState.Died, GameCommand.EndGame),
			new TransitionResult(GameState.GameOver, endGame));
	
		transitions.Add(
			new StateTransition(GameState.GameOver, GameCommand.EnterCabin),
			new TransitionResult(GameState.Cabin, enterCabin));

		// Reuses a GameManager already on this object or adds one, so the transition actions
		// always have a manager to call.
		manager = GetComponent<GameManager>();
		if(manager == null)
		{
			manager = gameObject.AddComponent<GameManager>();
		}

		CurrentState = GameState.TitleScreen;
	}
	
	public static void ExecuteCommand(GameCommand command)
	{
		// Unity's bool conversion is false both for null and for a destroyed GameLoop, so commands
		// sent in either case only log a warning.
		if(instance)
		{
			instance.executeCommand(command);
		}
		else
		{
			Debug.LogWarning("GameLoop not initialised");	
		}
	}
	
	private void executeCommand(GameCommand command)
	{
		StateTransition targetTransition = new StateTransition(CurrentState, command);
		
		TransitionResult result;
		if (!transitions.TryGetValue(targetTransition, out result))
		{
			Debug.Log("Invalid transition: " + CurrentState + " -> " + command);
		}
		else
		{
			// The states are updated before the action runs, because GameManager.EnterCabin reads
			// PreviousState to tell whether the game was left from the pause menu.
			PreviousState = CurrentState;
			CurrentState = result.NewState;
			result.Action();
		}
	}

	private void showSetup()
	{
		manager.ShowSetup();
	}

	private void showIntro()
	{
		manager.ShowIntro();
	}

	private void enterCabin()
	{
		// The sample is moved to the offer only when one exists, so an earlier offer is not
		// overwritten with null.
		if (GameData.SampledWeapon != null)
		{
			GameData.OfferedWeapon = GameData.SampledWeapon;
			GameData.SampledWeapon = null;
		}
		manager.EnterCabin();
	}
	
	private void startGame()
	{
		manager.StartGame();
	}
	
	private void pause()
	{
		manager.Pause();
	}
	
	private void resume()
	{
		manager.Resume();
	}
	
	private void switchLevel()
	{
		manager.SwitchLevel();
	}
	
	private void die()
	{
		manager.Die();
	}
	
	private void revive()
	{
		manager.Revive();
	}
	
	private void endGame()
	{
		manager.EndGame();
	}
}
