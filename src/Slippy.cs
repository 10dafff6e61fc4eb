/*
 * Drives the player character. Holding the mouse button makes it jump platform to platform using
 * DOTween, and it rides the current platform in LateUpdate. Events from the skin manager, the
 * event container and the restart manager change its texture, its sound, and its state on game
 * start, restart and continue. SpawnAtPlatform blocks input until the drop-in tween lands. Each
 * jump landing advances CurrentPlatformIndex, which indexes PlatformSpawner.Platforms. Death stops
 * tweens, hides the model and opens the game-over panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DraraLix.Core;


public class Slippy : MonoBehaviour {

    /// <summary>
    /// Overwritten in Awake, so it points to the last instance that woke.
    /// </summary>
    public static Slippy Instance;
    
    public System.Action OnDeath;

    [SerializeField]
    private int currentPlatformIndex;
    public bool IsDead { get { return isDead; } private set { isDead = value; } }
    public int CurrentPlatformIndex { get { return currentPlatformIndex; } set { currentPlatformIndex = value; } }
    public bool HasContinued { get { return hasContinued; } private set { hasContinued = value; } }
    public int ContinuedPlatformIndex { get { return continuedPlatformIndex; } private set { continuedPlatformIndex = value; } }
    public const float SKIN_WIDTH = 0.2f;
    public const float SKIN_HEIGHT = 0.7f;

    [SerializeField]
    private float jumpDuration = 1f;

    [SerializeField]
    private float JumpPower = 1f;

    [SerializeField]
    private float fallDuration = 0.5f;

    [SerializeField]
    private Ease fallEase;
   

    [SerializeField]
    private AnimationCurve jumpEaseCurve;

    [SerializeField]
    private AnimationCurve squashAndStretch;

    [SerializeField]
    private int squashAndStrecthVibrato = 5;

    [SerializeField, Range(0, 1)]
    private float squashAndStrecthElasticity = 1;

    [SerializeField]
    private Text indexText;

    [SerializeField]
    private MeshRenderer render;

	[SerializeField]
	private GameObject trail;

    [SerializeField]
    private Collider col;

    [SerializeField]
    private CollisionHandler collisions;

	[SerializeField]
	private GameObject deathParticlePrefab;

    public SlippyAudioController AudioController { get { return audioController; } private set { audioController = value; } }
	

    /// <summary>
    /// Added to every jump-point position, so the character rests 0.3 units above the platform's
    /// point.
    /// </summary>
    private Vector3 jumpPointOffset = new Vector3(0, 0.3f, 0);

    private Vector3 followPos;

    [SerializeField]
    private bool followTarget;

    [SerializeField]
    private bool canMove;

    [SerializeField]
    private Transform initSpawnPos;

    [SerializeField]
    private bool isDead;

    [SerializeField]
    private bool isJumping;

    [SerializeField]
    private bool jump;

    [SerializeField]
    private SlippyAudioController audioController;

    [SerializeField]
    private Platform currentPlatform;

    [Header("DEBUG"), SerializeField]
    private bool invincible;

    /// <summary>
    /// Keeps the banner to one request per run; it is reset on restart and on continue.
    /// </summary>
    private bool shownBanner;

	private int continuedPlatformIndex;

	private bool hasContinued;

	private GameObject deathParticle;

    private AudioSource audio;

    private bool audioOn;

	#region MonoBehavior Methods

	private void Awake() {

        audio = GetComponent<AudioSource>();
        Instance = this;
        // DOTween runs without recycling and with safe mode on, and capacity is raised to 500
        // tweeners and 100 sequences.
        DOTween.Init(false, true, LogBehaviour.Default);
        SkinManager.Instance.OnNewTextureSkinApplied += OnNewSkin;
        SkinManager.Instance.OnNewTextureSkinEarned += OnNewSkinEarned;
		EventContainer.Instance.OnContinueInitiated += ContinueInitiated;
        DOTween.SetTweensCapacity(500, 100);
        RestartManager.Instance.OnRestart += OnGameRestart;
	}

    void OnNewSkin(TextureSkin skin) {
        render.material.mainTexture = SkinManager.Instance.GetTextureAtlas(skin.TextureAtlasIndex);
        render.material.mainTextureOffset = new Vector2(skin.TextureAtlasOffset.x, skin.TextureAtlasOffset.y);
    }

	public void Start() {
		EventContainer.Instance.OnGameStart += GameStarted;
        EventContainer.Instance.OnSoundChange += SoundChange;
		transform.position = initSpawnPos.position;
	}

    void OnNewSkinEarned(TextureSkin skin) {
        Debug.Log("New skin earned!!");
        AchievementManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_NEW_SKIN");
    }

    void SoundChange (bool audioState) {
        audioOn = audioState;
        // Sound is on or off only, with no levels in between; the chosen volume is then saved to
        // PlayerPrefs.
        AudioListener.volume = audioOn == true ? 1 : 0;       
        PlayerPrefs.SetFloat("asdkljasd", AudioListener.volume);
    }

	private void GameStarted() {
        SpawnAtPlatform(currentPlatform);
    }

    private void SpawnAtPlatform(Platform platform) {
        // Input is blocked until OnFallTweenComplete, so a jump cannot start during the drop.
        canMove = false;
        jump = false;
        transform.position = platform.SlippySpawnPos.position;
        Vector3 fallToPos = platform.JumpPoint.position + jumpPointOffset;
        transform.DOMove(fallToPos, fallDuration).SetEase(fallEase).OnComplete(OnFallTweenComplete);
        // A full local-axis turn about X during the fall, ending at the same orientation.
        transform.DORotate(new Vector3(360, 0, 0), fallDuration, RotateMode.LocalAxisAdd).SetEase(fallEase);
    }

    private void OnFallTweenComplete() {
        canMove = true;
        // Landing squash; OnSquashComplete resets the scale to one.
        transform.DOPunchScale(new Vector3(0.5f, 0, 0.5f), jumpDuration * 0.75f, squashAndStrecthVibrato, squashAndStrecthElasticity).OnComplete(OnSquashComplete);
        AudioController.PlayLandSound();
    }

    public void Update() {
        if(!canMove)
            return;
        
		if(isDead)
			return;

        if (Input.GetMouseButtonDown(0))
        {
            // jump stays true while the button is held, so the next jump fires as soon as
            // isJumping clears.
            jump = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            jump = false;
        }
        
        if(jump && !isJumping)
            Jump();

    }

    private void LateUpdate() {
        if(currentPlatform != null && canMove) {
            // Keeps the character on a moving platform; Jump clears currentPlatform so this does
            // not fight the jump tween.
            transform.position = currentPlatform.JumpPoint.position + jumpPointOffset;
        }
    }

    private void Jump() {
        // With 5 platforms, index 4 is the last one, so the jump is refused.
        if(CurrentPlatformIndex >= PlatformSpawner.Instance.Platforms.Count - 1)
        {
            return;
        }

        if (PlatformSpawner.Instance.Platforms[CurrentPlatformIndex + 1].IsJumpable == false)
        {
            return;
        }

        jump = false;
        isJumping = true;
        AchievementManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_JUMP");
        
        AudioController.PlayJumpSound();
        transform.localScale = Vector3.one;
        // The rotation axis lies perpendicular to the current platform's forward, so the model
        // tips 90 degrees toward its jump.
        Vector3 axis = Vector3.Cross(Vector3.up, PlatformSpawner.Instance.Platforms[currentPlatformIndex].transform.forward);
        
        transform.DORotate(axis * 90, jumpDuration, RotateMode.WorldAxisAdd).SetEase(squashAndStretch);
        transform.DOPunchScale(new Vector3(-0.4f, 1.4f, -0.4f), jumpDuration * 0.5f, squashAndStrecthVibrato, squashAndStrecthElasticity).OnComplete(OnStretchComplete);

        // Stops LateUpdate from snapping back to the old platform until ToggleFollowJumpPoint is
        // given a platform again.
        ToggleFollowJumpPoint(null);
        transform.parent = null;

        PlatformSpawner.Instance.Platforms[CurrentPlatformIndex].OnSlippyJump();
        // Targets the next platform's jump point; OnJumpTweenComplete then advances the index.
        transform.DOJump(PlatformSpawner.Instance.Platforms[CurrentPlatformIndex + 1].JumpPoint.position + jumpPointOffset, JumpPower, 1, jumpDuration).SetEase(jumpEaseCurve).OnComplete(OnJumpTweenComplete);

    }

    private void OnJumpTweenComplete() {
        isJumping = false;
        // The index moves only when the jump tween finishes, so during a jump it still names the
        // platform left behind.
        CurrentPlatformIndex++;
        AudioController.PlayLandSound();
        PlatformSpawner.Instance.Platforms[CurrentPlatformIndex].OnSlippyLand();
        PlayerStatTracker.Instance.AddToJumpStat();
        ResetOrientation();
        transform.DOPunchScale(new Vector3(0.5f, 0, 0.5f), jumpDuration * 0.75f, squashAndStrecthVibrato, squashAndStrecthElasticity).OnComplete(OnSquashComplete);
        
        // Landing on platforms 1 and 2 dims the first two start bases in turn; from platform 3 on,
        // the banner is requested once.
        if (CurrentPlatformIndex == 1)
        {
            PlatformSpawner.Instance.FirstPlatformBases[0].LightsOffFlicker();
        }
        else if(CurrentPlatformIndex == 2)
        {
            PlatformSpawner.Instance.FirstPlatformBases[1].LightsOffFlicker();
        }
		else if(CurrentPlatformIndex >= 3)
		{

            if(shownBanner == false) {
                Debug.Log("ADMOB: Showing banner from CurrentPlatformIndex >= 3");
                GoogleAdmobManager.Instance.ShowBanner();
                shownBanner = true;
            }
		}
        PlatformSpawner.Instance.CheckForBaseDestruction();
    }

    private void ResetOrientation() {
        // Detaching the mesh first keeps its rolled world rotation while the root is reset;
        // reparenting then keeps that pose.
        render.gameObject.transform.SetParent(null);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        render.gameObject.transform.SetParent(transform);
        transform.localScale = Vector3.one;
    }

    private void OnSquashComplete() {
        transform.localScale = Vector3.one;
    }

    private void OnStretchComplete() {
        transform.localScale = Vector3.one;
    }

    public void Death() {

        CameraFollower.Instance.ScreenShake(ShakeStrength.Medium, true);
        // The screen shake runs even when invincible; only the death handling below is skipped.
        if (invincible)
            return;

        isDead = true;

        if(OnDeath != null)
            OnDeath();

        KochavaManager.Instance.SendEvent("Player died");
        FacebookAnalyticsManager.Instance.LogEvent("Player died");
        GoogleAdmobManager.Instance.HideBanner();
        // Kills every tween on the transform, so no jump or fall callback runs after death.
        transform.DOKill();
        // The particle object is created once and then reused; later deaths move it and turn it
        // back on.
        if (deathParticle == null)
        {
            deathParticle = Instantiate(deathParticlePrefab.gameObject, transform.position, deathParticlePrefab.gameObject.transform.rotation);
        }
        else
        {
            deathParticle.transform.position = transform.position;
            deathParticle.SetActive(true);
        }
        PlatformSpawner.Instance.Platforms[currentPlatformIndex].TurnOffLights();
        // Turned off by name after 2 seconds.
        Invoke("DisableDeathParticle", 2);
        SetSlippyVisible(false);
        
        UIController.Instance.ShowPanel(GameState.GameOver);

        GoogleAdmobManager.Instance.HideBanner();
    }

    public void ToggleFollowJumpPoint(Platform platform) {
        currentPlatform = platform;
    }

    private void OnGameRestart() {
        // ContinuedPlatformIndex is reset to 0 along with the index, and every banner and continue
        // flag is cleared for the new run.
        currentPlatform = null;
        CurrentPlatformIndex = 0;
        ContinuedPlatformIndex = CurrentPlatformIndex;
        transform.position = initSpawnPos.position;
        transform.rotation = initSpawnPos.rotation;
        render.transform.rotation = initSpawnPos.rotation;
        SetSlippyVisible(true);
        isDead = false;
        isJumping = false;
        hasContinued = false;
        shownBanner = false;
        transform.localScale = Vector3.one;

        for (int i = 0; i < PlatformSpawner.Instance.FirstPlatformBases.Length; i++)
        {
            PlatformSpawner.Instance.FirstPlatformBases[i].ResetLights();
        }
        KochavaManager.Instance.SendEvent("Player restarted");
    }

	private void DisableDeathParticle() {
		deathParticle.SetActive(false);
	}

	private void ContinueInitiated() {
		hasContinued = true;
		// Play resumes one platform past the one where the player died: a death at index 6
		// continues on 7.
		CurrentPlatformIndex += 1;
		ContinuedPlatformIndex = CurrentPlatformIndex;
        currentPlatform = PlatformSpawner.Instance.Platforms[CurrentPlatformIndex];
		SetSlippyVisible(true);
		isDead = false;
		isJumping = false;
		shownBanner = false;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        render.transform.localScale = Vector3.one;
        // The mesh is turned to match the new platform, then SpawnAtPlatform drops it in with
        // input blocked.
        render.transform.rotation = currentPlatform.transform.rotation;
        SpawnAtPlatform(currentPlatform);

        KochavaManager.Instance.SendEvent("Player Continued");
    }

    private void SetSlippyVisible(bool value)
    {
        // The renderer, trail and collider are toggled together, so a hidden character also cannot
        // collide.
        render.enabled = value;
        trail.SetActive(value);
        col.enabled = value;
    }
	


	#endregion
}
