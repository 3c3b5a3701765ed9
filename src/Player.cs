/*
 * Drives the player body. A tap pushes it down with an impulse. Jump, given a JumpType, applies an
 * upward impulse, swaps the spring visuals, scores the jump and, on death, schedules GameOver.
 * Score events strengthen the normal jump once per score band, and purchase events refresh the
 * sprite. alreadyJumping blocks further taps until Jump runs again, and the tutorial path waits
 * for FreezePlayer to clear playerBusy.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody2D))]
public class Player : MonoBehaviour {
	public static Player instance;

	Rigidbody2D rb;

	public GameObject springNormal, springLong;

	bool playerActivated = false;

	bool alreadyJumping = false;
    [HideInInspector]
	public bool playerTapped = false;

	bool isInLongJump = false;

	JumpType type;

	public Transform point;

	public SpriteRenderer playerRend;

	bool playerBusy = true;

    void Awake () {
        // Keeps the first instance; later Players do not replace it.
        instance = (instance == null) ? this : instance;
    }

	void OnEnable () {
		// These subscriptions are paired with the removals in OnDisable, so a disabled player
		// stops getting purchase and score callbacks.
		PurchaseManager.OnPlayerPurchased += ApplyLastSelectedPlayerSprite;
		ScoreManager.OnScoreIncreased += OnScoreIncreased;
	}

	void OnDisable () {
		PurchaseManager.OnPlayerPurchased -= ApplyLastSelectedPlayerSprite;
		ScoreManager.OnScoreIncreased -= OnScoreIncreased;
	}

	void ApplyLastSelectedPlayerSprite () {
		playerRend.sprite = PurchaseManager.instance.GetLastPlayerSprite ();
	}

	bool firstDifficultySet = false;
	bool secondDifficultySet = false;
	bool thirdDifficultySet = false;
	bool forthDifficultySet = false;

	/// <summary>
	/// Each band's flag makes its assignment happen only once. A score of exactly 25 keeps the base
	/// jump, 26 selects normalJump_1, and 80 selects normalJump_2. The flags are never reset on
	/// this object.
	/// </summary>
	void OnScoreIncreased () {
		if (ScoreManager.score > 25 && ScoreManager.score <= 75) {
			if (firstDifficultySet == false) {
				firstDifficultySet = true;
				normalJump = normalJump_1;
			}
		} else if (ScoreManager.score > 75 && ScoreManager.score <= 150) {
			if (secondDifficultySet == false) {
				secondDifficultySet = true;
				normalJump = normalJump_2;
			}
		} else if (ScoreManager.score > 150 && ScoreManager.score <= 260) {
			if (thirdDifficultySet == false) {
				thirdDifficultySet = true;
				normalJump = normalJump_3;
			}
		} else if (ScoreManager.score > 260) {
			if (forthDifficultySet == false) {
				forthDifficultySet = true;
				normalJump = normalJump_4;
			}
		}
	}

	void Start () {
		ApplyLastSelectedPlayerSprite ();
		rb = GetComponent<Rigidbody2D> ();
		isInLongJump = false;
		GlobalData.isPlayerIdle = true;

		springNormal.SetActive (true);
		springLong.SetActive (false); 
	}
		
	void Update () {
		// In the tutorial, taps are ignored until FreezePlayer clears playerBusy. One tap then
		// hides the hand and applies tutorialJump's downForce, and playerBusy is set again so
		// later taps wait for the next freeze.
		if (GlobalData.isInTutorial && Input.GetMouseButtonDown (0) && !alreadyJumping) {
			if (playerBusy)
				return;
			UIManager.instance.HideTutorialHand ();
			playerBusy = true;
			alreadyJumping = true;
			rb.isKinematic = false;
			rb.AddForce (tutorialJump.downForce, ForceMode2D.Impulse);
			return;
		}

		if (!GlobalData.isInGamePlay)
			return;

		// The first gameplay tap releases the kinematic body and sets playerTapped, which Jump
		// requires before it scores or plays sound.
		if(!playerActivated && Input.GetMouseButtonDown(0))
		{
			playerActivated = true;
			rb.isKinematic=false;
			GlobalData.isPlayerIdle = false;
			playerTapped = true;
		}
		
		if(Input.GetMouseButtonDown(0) && !alreadyJumping)
		{
			alreadyJumping=true;

			// Zeroing vertical speed before the push makes every downward impulse start from the
			// same vertical state.
			rb.velocity = new Vector2 (rb.velocity.x, 0f);

			if (isInLongJump)
				rb.AddForce (longJump.downForce, ForceMode2D.Impulse);
			else
				rb.AddForce (normalJump.downForce, ForceMode2D.Impulse);
		}
	}

	/// <summary>
	/// The constructor arguments are defined by JumpStruct; this class reads only upForce and
	/// downForce.
	/// </summary>
	JumpStruct deadJump        = new JumpStruct (7f,  new Vector2 (1f,   1f), 0f,  Vector2.down);
	JumpStruct idleJump        = new JumpStruct (8f,  new Vector2 (0f,   2f), 20f, Vector2.down);
	JumpStruct normalJump      = new JumpStruct (8f,  new Vector2 (1f,   2f), 20f, Vector2.down);

	JumpStruct normalJump_1    = new JumpStruct (8f,  new Vector2 (1.15f,2f), 23f, Vector2.down);
	JumpStruct normalJump_2    = new JumpStruct (8f,  new Vector2 (1.3f, 2f), 26f, Vector2.down);
	JumpStruct normalJump_3    = new JumpStruct (8f,  new Vector2 (1.45f,2f), 29f, Vector2.down);
	JumpStruct normalJump_4    = new JumpStruct (8f,  new Vector2 (1.6f, 2f), 32f, Vector2.down);

	JumpStruct longJump        = new JumpStruct (10f, new Vector2 (1.5f, 2f), 30f, Vector2.down);
	JumpStruct tutorialJump    = new JumpStruct (8f,  new Vector2 (1f,   2f), 15f, new Vector2 (0.5f, -1f));

	public void Jump (JumpType type) {
        // Clearing velocity first makes the bounce depend on the impulse alone, not on the speed
        // at contact.
        rb.velocity = Vector2.zero;

		if (type == JumpType.longJump) {
			springLong.SetActive (true);
			springNormal.SetActive (false);

			isInLongJump = true;
			rb.AddForce (longJump.upForce, ForceMode2D.Impulse);
			Helper.instance.CameraZoomInOut (Camera.main, 7f, 10f, 2f, null);
		} else if (type == JumpType.normalJump) {

			springNormal.SetActive (true);
			springLong.SetActive (false);

			isInLongJump = false;
			rb.AddForce (normalJump.upForce, ForceMode2D.Impulse);
		} else if (type == JumpType.idleJump) {
			rb.AddForce (idleJump.upForce, ForceMode2D.Impulse);
		} else if (type == JumpType.deadJump) {
            rb.AddForce (deadJump.upForce, ForceMode2D.Impulse);
            rb.AddTorque (-2.5f, ForceMode2D.Impulse);
            // GameOver runs 1.2 scaled seconds later, which lets the dead jump play out.
            Invoke ("GameOver", 1.2f);
		}
		
		// Only jumps after the first tap in gameplay score a point. Boundary clears isInGamePlay
		// before calling the dead jump, so that jump never scores.
		if (GlobalData.isInGamePlay && playerTapped) {
			SoundManager.instance.PlaySound (SoundManager.instance.sound_jump);
			ScoreManager.instance.UpdateScore (1);
		}

		// Re-enables tapping, since Update ignores taps while alreadyJumping is true.
		alreadyJumping = false;
	}

	public void GameOver () {
		GameManager.instance.GameOver ();
	}

	/// <summary>
	/// Makes the body kinematic again and lets the next tutorial tap through.
	/// </summary>
	public void FreezePlayer () {
		rb.isKinematic = true;
		playerBusy = false;
		UIManager.instance.ShowTutorialHand ();
	}
}
