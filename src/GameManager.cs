/*
 * Carries out each screen-level transition that GameLoop requests. Most steps pause the game, fade
 * to black, swap or reset content while the screen is dark, then fade back in and resume play from
 * the fade-in callback. Game modes are loaded from Resources by name through updateGameMode, which
 * unloads the previous mode first and replaces the game interface, the content object and the
 * skybox together. Static fields expose the player's event handler, camera and locator to other
 * code. The OnValue_ members hold the pause, spell piece, attack progress and interaction values,
 * and OnStart_Dead turns player death into a Die command.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameManager : UFPSBehaviour
{
    public GameMode Mode;
    public ShaderVariantCollection Shaders;
    public AudioMixerSnapshot[] AudioSnapshotOnPause;
    public AudioMixerSnapshot[] AudioSnapshotOnResume;
    
    private GameInterface game;
    private GameObject gameContent;
    private Material skybox;
    /// <summary>
    /// Starts at None, so the first updateGameMode call always loads content.
    /// </summary>
    private GameMode currentMode = GameMode.None;
    
    /// <summary>
    /// Overwritten from the loaded mode's ShowPickups each time a mode loads.
    /// </summary>
    public static bool SpawnPickups = true;
    
    public static vp_FPPlayerEventHandler EventHandler;
    public static Transform PlayerCamera;
    public static Transform PlayerLocator;
    
    /// <summary>
    /// Needs a vp_FPPlayerEventHandler in the scene, because its camera and transform are read
    /// right away. The zero-length fade makes the screen black at once, so the first fadeIn reveals
    /// the start menu.
    /// </summary>
    private void Awake()
    {
        EventHandler = FindObjectOfType<vp_FPPlayerEventHandler>();
        PlayerCamera = EventHandler.GetComponentInChildren<UFPSCamera>(true).transform;
        PlayerLocator = EventHandler.transform;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ScreenFade.StartFade(Color.clear, Color.black, 0, 0, null, null, null, 0);
		
		if(Shaders != null)
		{
			Shaders.WarmUp();
		}
    }

    private void Start()
    {
        bool limited = Utilities.IsAdTrackingLimited();
        Debug.Log("Limit Ad Tracking: " + limited);
        MainMenu();
    }

    public void ShowSetup()
    {
        fadeOut(() =>
        {
            Menu.HideStartMenu();
            Menu.ShowSetupMenu();
            fadeIn();
        });
    }

    /// <summary>
    /// The intro mode is loaded and prepared while the screen is black, but Begin is called only
    /// once the fade-in finishes. Prepare is called without a null check, so it relies on
    /// updateGameMode having just loaded a mode. The start menu's AudioSource is passed to the
    /// fade-out.
    /// </summary>
    public void ShowIntro()
    {
        if (game != null)
        {
            game.Pause();
        }

        AudioSource mainMenuAudio = WindowBase.GetWindow("StartMenu").GetComponent<AudioSource>();
        fadeOut(
        () =>
        {
            if (game != null)
            {
                game.Reset(false);
            }
            updateGameMode(GameMode.Intro);
            GameHUD.Hide();
            Menu.HideStartMenu();
            Menu.HideSetupMenu();
            ResultWindow.Hide();

            game.Prepare(false);

            fadeIn(
            null,
            () =>
            {
                if (game != null)
                {
                    game.Begin(false);
                }
            });
        }, null, mainMenuAudio);
    }

    /// <summary>
    /// GameLoop reaches here from Intro, Paused or GameOver. Only when the player leaves from the
    /// pause menu (PreviousState is Paused) are the run's results posted and its blood credited
    /// here. The Running mode is prepared but not begun; StartGame begins it later. The fade takes
    /// 0.5 seconds instead of the default 1.
    /// </summary>
    public void EnterCabin()
    { 
		if (game != null)
        {
            game.Pause();
        }
		fadeOut(
        () =>
		{
		    if (GameLoop.PreviousState == GameState.Paused)
		    {
		        Debug.Log("Restarted game");
		        MissionManager.Stop();
            
		        var rgs = FindObjectOfType<RunningGameState>();
		        if (rgs)
		        {
                    GameAccount.PostResults(rgs.Distance, rgs.GameTime, rgs.GameKills, rgs.BruteGameKills, rgs.Blooddrops);
                    GameData.EarnBlood(rgs.Blooddrops);
		        }
            }

            if (game != null)
            {
                game.Reset(false);
            }

            updateGameMode(GameMode.Running);
			GameHUD.Hide();
            ResultWindow.Hide();
	        SpellBook.Hide();
            Menu.HideStartMenu();
            ResultWindow.Hide();
            Menu.HidePausedMenu();
			
			// Each cabin visit hides health pickups again and resets the revive count for the next
			// run.
			GameData.ShowHealthPickups = false;
			GameData.ResetRevives();
			
			game.Prepare(false);
            
			fadeIn();
		},
        null,
        null,
        0.5f);
    }

    public void MainMenu()
    {
        if (game != null)
        {
            game.Pause();
        }

        fadeOut(
        () =>
        {
            if (game != null)
            {
                game.Reset(false);
            }
            GameHUD.Hide();
            ShopWindow.Hide();
            ResultWindow.Hide();
            Menu.ShowStartMenu();
            fadeIn();
        });
    }

	/// <summary>
	/// No fade here: the content was already prepared behind the cabin transition.
	/// </summary>
	public void StartGame()
	{
        if (game != null)
        {
            game.Begin(false);
        }
	}

    public void Pause()
    {
        Menu.ShowPausedMenu();
        if (game != null)
        {
            game.Pause();
        }
    }

    public void Resume()
    {
        Menu.HidePausedMenu();
        if (game != null)
        {
            game.Resume();
        }
    }
    
    /// <summary>
    /// Switches between the Running and Witch modes. The player is made invincible before the fade
    /// and stays so until the fade-in finishes. Health is read before the mode swap and written
    /// back after Prepare, so the player carries the same health into the new level.
    /// </summary>
    public void SwitchLevel()
    {
        PlayerLocator.GetComponent<Player>().Invincible = true;
        if (game != null)
        {
            game.Pause();
        }

        fadeOut(
        () =>
        {
            var health = PlayerLocator.GetComponent<vp_FPPlayerDamageHandler>().m_CurrentHealth;

            if (currentMode == GameMode.Running)
            {
                updateGameMode(GameMode.Witch);
            }
            else
            {
                updateGameMode(GameMode.Running);
            }

            if (game != null)
            {
                game.Prepare(true);
            }

            PlayerLocator.GetComponent<vp_FPPlayerDamageHandler>().m_CurrentHealth = health;
            
            fadeIn(
            () =>
            {
                // PlayerLocator is read again here, after loadGameMode has set it from the newly
                // loaded mode.
                PlayerLocator.GetComponent<Player>().Invincible = false;
                if (game != null)
                {
                    game.Begin(true);
                }
            });    
        });
    }

    /// <summary>
    /// Pauses without any fade, so the death screen shows over the frozen game.
    /// </summary>
    public void Die()
    {
        if (game != null)
        {
            game.Pause();
            game.Die();
        }
    }

    /// <summary>
    /// Both Reset and Prepare get true, and Begin(true) runs only after the fade-in; this uses a
    /// 1-second fade-out.
    /// </summary>
    public void Revive()
    {
        fadeOut(
        () =>
        {
            ReviveDialog.Hide();
            if (game != null)
            {
                MissionManager.NotifyRevive();
                game.Reset(true);
                game.Prepare(true);
            }
            
            fadeIn(
            () =>
            {
                if (game != null)
                {
                    game.Begin(true);
                }
            });
        },
        null, 
        null, 
        1f);
    }
    
    /// <summary>
    /// Counts finished games. With InterstitialFrequency 5, the fifth EndGame sets CabinHUD.ShowAd
    /// and sets the count back to 0.
    /// </summary>
    private int gameCount = 0;

    public void EndGame()
    {
        // Results are posted right away, before the fade. Unlike the paused-exit path in
        // EnterCabin, no blood is credited here.
        GameData.CanSample = true;
        gameCount++;
        if (gameCount >= GameSettings.InterstitialFrequency)
        {
            gameCount = 0;
            CabinHUD.ShowAd = true;
        }

        MissionManager.Stop();
        
        var rgs = FindObjectOfType<RunningGameState>();
        if (rgs)
        {
            GameAccount.PostResults(rgs.Distance, rgs.GameTime, rgs.GameKills, rgs.BruteGameKills, rgs.Blooddrops);
        }
        
		GameData.ShowHealthPickups = false;
		
        fadeOut(
        () =>
        {
            if (game != null)
            {
                game.Reset(false);
            }
            GameHUD.Hide();
            ReviveDialog.Hide();
            ResultWindow.Show();
            fadeIn();
        });
    }

    /// <summary>
    /// fadeOut and fadeIn differ only in the colour direction and the last StartFade argument. Both
    /// take a 1-second default duration.
    /// </summary>
    private void fadeOut(System.Action onFinished = null, System.Action onStart = null, AudioSource audio = null, float duration = 1)
    {
        ScreenFade.StartFade(Color.clear, Color.black, duration, 0, onFinished, onStart, audio, 0);       
    }

    private void fadeIn(System.Action onFinished = null, System.Action onStart = null, AudioSource audio = null, float duration = 1)
    {
        ScreenFade.StartFade(Color.black, Color.clear, duration, 0, onFinished, onStart, audio, 1);
    }

    /// <summary>
    /// Does nothing when the requested mode is already loaded, so a repeated EnterCabin keeps the
    /// existing content and relies on Reset instead.
    /// </summary>
    private void updateGameMode(GameMode mode)
    {
        if (currentMode != mode)
        {
            unloadGameMode();
            loadGameMode(mode);
        }
    }

    /// <summary>
    /// For example, GameMode.Witch loads "Witch/Game" and "Witch/Skybox" and names the object
    /// "ModeWitch". Passing None loads nothing and leaves currentMode at None. The skybox material
    /// is instantiated, so unloadGameMode destroys that copy and not the loaded asset.
    /// </summary>
    private void loadGameMode(GameMode gameMode)
    {
        if (gameMode != GameMode.None)
        {
            string modeName = gameMode.ToString();
            
            gameContent = Instantiate(Resources.Load<GameObject>(modeName + "/Game"));
            game = gameContent.GetComponentInChildren<GameImplementation>();
            gameContent.name = "Mode" + modeName;
            
            skybox = Instantiate(Resources.Load<Material>(modeName + "/Skybox"));            
            RenderSettings.skybox = skybox;
            
            if (game != null)
            {
                SpawnPickups = game.ShowPickups();
                game.Initialise();
            }
            
            // The player locator is replaced by the one the mode supplies, so code that reads
            // PlayerLocator after a load sees the new mode's player.
            PlayerLocator = game.GetPlayerLocator();
            
            currentMode = gameMode;
        }
    }

    /// <summary>
    /// The game is reset before its content is destroyed, and Cleanup runs after that. The pool
    /// cleanup, unloading of unused assets and garbage collection then free what the old mode used.
    /// </summary>
    private void unloadGameMode()
    {
        if (game != null)
        {
            game.Reset(false);
        }

        if (skybox)
        {
            Destroy(skybox);
            skybox = null;
            RenderSettings.skybox = null;
        }

        if (gameContent)
        {
            Destroy(gameContent);
            gameContent = null;
        }

        if (game != null)
        {
            game.Cleanup();
        }
        game = null;
        
        PoolManager.PrintStats();
        PoolManager.Cleanup(true);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        currentMode = GameMode.None;
    }
    
    protected virtual bool OnValue_AllowGameplayInput
    {
        get { return m_AllowGameplayInput; }
        set { m_AllowGameplayInput = value; }
    } protected bool m_AllowGameplayInput = false;

    /// <summary>
    /// When the app is suspended, a Pause command is sent only if the game is not already paused
    /// and the HUD's pause button is active. GameLoop still ignores the command unless the state is
    /// Started.
    /// </summary>
    protected virtual void OnApplicationPause(bool paused)
    {
		if(paused)
		{
			if(!eventHandler.Pause.Get() && GameHUD.PauseButtonActive())
			{
                GameLoop.ExecuteCommand(GameCommand.Pause);
			}
		}
    }
    
    /// <summary>
    /// Setting this pauses or resumes the time utility and the audio pool, then switches to every
    /// listed mixer snapshot with a zero-length transition.
    /// </summary>
    protected virtual bool OnValue_Pause
    {
        get { return vp_TimeUtility.Paused; }
        set 
        {
            vp_TimeUtility.Paused = value;
            if(value)
            {
                AudioPool.Pause();

                foreach(var snapshot in AudioSnapshotOnPause)
                {
                    snapshot.TransitionTo(0);
                }
            }
            else
            {
                AudioPool.Unpause();

                foreach(var snapshot in AudioSnapshotOnResume)
                {
                    snapshot.TransitionTo(0);
                }
            }
        }
    }

    protected virtual int OnValue_SpellPieces
    {
        get { return spellpieces; }
        set { spellpieces = value; }
    } int spellpieces = 0;

    protected virtual float OnValue_AttackProgress
    {
        get { return attackProgress; }
        set { attackProgress = value; }
    } protected float attackProgress = 1.0f;

    /// <summary>
    /// Die is a valid transition only from Started, so a death in any other state is just logged by
    /// GameLoop.
    /// </summary>
    protected virtual void OnStart_Dead()
    {
        GameLoop.ExecuteCommand(GameCommand.Die);
    }
    
    /// <summary>
    /// Always reads false, and the setter ignores whatever it is given.
    /// </summary>
    protected virtual bool OnValue_CanInteract
    {
        get { return false; }
        set { return; }
    }
}
