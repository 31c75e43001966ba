/*
 * Runs a two-player ball match as a state machine kept in public static fields, so other scripts
 * can read and change the shared session values without holding a reference. Awake builds the
 * per-player arrays, looks up the score, name and timer text objects and particle systems, and
 * places the arena bounds. Start sets the default timings. Update advances the timers of the
 * current state, decides who last held the ball, and handles hotkeys for restart, sound, bots,
 * difficulty, map and VR. OnGUI draws the menu and status labels, and ManageVR switches between
 * the XR rig and the split-screen cameras.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using System;
using UnityEngine.XR.Management;

public class GameController : MonoBehaviour
{
    private AudioSource src;
    [SerializeField] private AudioClip muse8bit;
    [SerializeField] private AudioClip blast;
    [SerializeField] private bool testSwitch;
    [SerializeField] private bool presentSwitch;
    [SerializeField] private bool VRSwitch;
    /// <summary>
    /// Static copies of the inspector switches; test is copied in Awake, and present is set in
    /// Start only when presentSwitch is on.
    /// </summary>
    public static bool test;
    public static bool present;

    // States init menu start game pause goal end
    public static float timerGoal;
    /// <summary>
    /// Holds one of the INIT..END values below; every state branch in Update compares against
    /// these, so they must stay distinct.
    /// </summary>
    public static int state = 0;
    public static int INIT = 0;
    public static int MENU = 1;
    public static int START = 2;
    public static int GAME = 3;
    public static int PAUSE = 4;
    public static int GOAL = 5;
    public static int END = 6;

    // other variables
    public static float timer;
    public static float gameTimer;
    public static float gameTimerSet;
    /// <summary>
    /// Positive means a restart was requested: R and Escape set it to 5, and the START-to-GAME step
    /// clears it to 0; GOAL and END only leave once it is above 0.
    /// </summary>
    public static int restart;
    public static bool escape;
    public static int score = 0;
    /// <summary>
    /// Per player, nonzero means that player currently holds the ball; only read here, in
    /// ArbiterBallPosession.
    /// </summary>
    public static int[] holdsBall;
    /// <summary>
    /// Flag value (1 or -1) of the player who last held the ball, or 0 once possession has lapsed;
    /// Goal uses it to decide whether a goal counts.
    /// </summary>
    public static int lastHold;
    public static float holdingTimer;
    public static string[] HorizontalAxes;
    public static string[] VerticalAxes;
    public static string[] fire;
    public static string[] jump;
    public static string[] fireButton;
    public static string[] fireKey;
    public static string[] fireKeyAlt;
    public static bool pushField;
    /// <summary>
    /// Player identities 1 and -1 for indices 0 and 1; lastHold stores these values rather than
    /// indices.
    /// </summary>
    public static int[] flag;
    public static Vector3[] shotStartPos;
    public static Vector3[] WTarget;
    public static Vector3[] distanceToBall;
    public static float[] dotVW;
    public static float[] dotNW;
    public static float[] ballInDistance;
    public static float[] heightOfJump;

    // goal posts
    public static float[] goalWidth;
    public static float[] goalHeight;
    public static float goalWidthSet;
    public static float goalHeightSet;

    // arena
    public static float arenaWh = 54f;
    public static float arenaHh = 140f;

    // players
    public static float[] levelMod;
    public static bool[] isBot, shot, grounded;

    // audio
    public static bool sound;

    // map on/off
    public static bool map;

    // VR on/off
    public static bool VR;
    [SerializeField] private GameObject XRRig;
    [SerializeField] private GameObject cam0;
    [SerializeField] private GameObject cam1;
    [SerializeField] private GameObject camM;
    private TextMesh[] VRScore, VRTextPlayer;
    private TextMesh VRTime;
    private ParticleSystem[] ps;
    [SerializeField] private Transform[] bound;



    /// <summary>
    /// Must run before Start and before any reader of the static arrays, since every per-player
    /// array is allocated here and Update indexes them unguarded.
    /// </summary>
    private void Awake()
    {
        test = testSwitch;
        if (VRSwitch) {
            VR = true;
            ManageVR();
        }

        src = GetComponent<AudioSource>();
        state = INIT;
        restart = 0;

        // Player count; every per-player array below is sized by it, and index 0 or 1 is used
        // throughout.
        int n = 2;
        isBot = new bool[n];
        holdsBall = new int[n];
        HorizontalAxes = new string[n];
        VerticalAxes = new string[n];
        fire = new string[n];
        jump = new string[n];

        HorizontalAxes[0] = "Horizontal";
        VerticalAxes[0] = "Vertical";
        HorizontalAxes[1] = "Horizontal2";
        VerticalAxes[1] = "Vertical2";

        fire[0] = "Fire1";
        fire[1] = "Fire1Pl2";

        jump[0] = "Jump";
        jump[1] = "JumpPl2";

        fireButton = new string[n];
        fireButton[0] = "joystick 1 button 0";
        fireButton[1] = "joystick 2 button 0";

        fireKey = new string[n];
        fireKey[0] = "left ctrl";
        fireKey[1] = "right ctrl";

        fireKeyAlt = new string[n];
        fireKeyAlt[0] = "f";
        fireKeyAlt[1] = "k";

        // Player 0 plays toward positive values and player 1 toward negative ones; Goal and
        // GravityAttractor compare lastHold against these entries.
        flag = new int[n];
        flag[0] = 1;
        flag[1] = -1;

        shotStartPos = new Vector3[n];
        WTarget = new Vector3[n];
        distanceToBall = new Vector3[n];
        dotVW = new float[n];
        dotNW = new float[n];
        ballInDistance = new float[n];
        heightOfJump = new float[n];

        // Both goals start 6.5 half-wide at height offset 0; the ...Set copies keep the defaults
        // so R, END and Escape can restore them after goals shrink them.
        goalWidth = new float[2];
        goalHeight = new float[2];
        goalHeight[0] = goalHeight[1] = goalHeightSet = 0f;
        goalWidth[0] = goalWidth[1] = goalWidthSet = 6.5f;
        levelMod = new float[2];
        shot = new bool[n];
        grounded = new bool[n];

        VRScore = new TextMesh[n];
        // GameObject.Find returns null when no object has that name, so the chained GetComponent
        // throws and the rest of Awake is skipped.
        VRScore[0] = GameObject.Find("VRScore0").GetComponent<TextMesh>();
        VRScore[1] = GameObject.Find("VRScore1").GetComponent<TextMesh>();
        VRScore[0].text = VRScore[1].text = "0";

        VRTextPlayer = new TextMesh[n];
        VRTextPlayer[0] = GameObject.Find("VRTextPlayer0").GetComponent<TextMesh>();
        VRTextPlayer[1] = GameObject.Find("VRTextPlayer1").GetComponent<TextMesh>();
        VRTime = GameObject.Find("VRTime").GetComponent<TextMesh>();

        ps = new ParticleSystem[3];
        ps[0] = GameObject.Find("PS0").GetComponent<ParticleSystem>();
        ps[1] = GameObject.Find("PS1").GetComponent<ParticleSystem>();
        ps[2] = GameObject.Find("PSBase2").GetComponent<ParticleSystem>();

        // Raises the four bounds to a height of 200 at the arena edges: z = ±140 for the first and
        // third, x = ±54 for the second and fourth.
        float x = 200f;
        bound[0].position = new Vector3(0, x, arenaHh);
        bound[1].position = new Vector3(arenaWh, x, 0);
        bound[2].position = new Vector3(0, x, -arenaHh);
        bound[3].position = new Vector3(-arenaWh, x, 0);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Default session: a 180 s match, a 7 s pause after a goal, both bot levels 0.7 (shown as
        // "Bot 7"), and a 2 s menu delay before the start prompt appears.
        sound = true;
        state = MENU;
        timer = 2;
        gameTimer = gameTimerSet = 180f;
        timerGoal = 7;
        levelMod[0] = 0.7f;
        levelMod[1] = 0.7f;

        // Test mode shortens the match to 60 s and the goal pause to 2 s, and makes both players
        // weak bots.
        if (test){
            gameTimer = gameTimerSet = 60f;
            timerGoal = 2f;
            levelMod[0] = 0.2f;
            levelMod[1] = 0.2f;
            isBot[0] = true;
            isBot[1] = true;
        }

        VRTime.text = gameTimer.ToString("F0");
        UpdatePlayersInfoText();

        if (presentSwitch) {
            present = true;
        }
        if (sound) {
            src.loop = true;
            src.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Sound is checked every frame, so toggling it with M stops the clip at once; in MENU the
        // music restarts whenever nothing is playing.
        if (!sound) {
            if (src.isPlaying) {
                src.Stop();
            }
        }
        if (state == MENU) {
            if (sound) {
                if (!src.isPlaying) {
                    src.loop = true;
                    src.clip = muse8bit;
                    src.Play();
                }
            }

            // Menu-only length keys: 5 steps down by 30 s and wraps below 30 to 360 (180→150,
            // 30→0→360); 6 steps up by 60 s and wraps above 360 to 60 (360→420→60). gameTimerSet
            // keeps the choice for later resets.
            if (Input.GetKeyUp("5")) {
                gameTimer -= 30;
                if (gameTimer < 30) {
                    gameTimer = 360;
                }
                gameTimerSet = gameTimer;
            } else if (Input.GetKeyUp("6")) {
                gameTimer += 60;
                if (gameTimer > 360) {
                    gameTimer = 60;
                }
                gameTimerSet = gameTimer;
            }

            if (timer > 0) {
                timer -= Time.deltaTime;
            }
        }

        // START counts down its 2 s, then enters GAME with a fresh 2 s timer (the "GO!" window in
        // OnGUI), clears restart, and plays the blast clip once.
        if (state == START) {
            if (timer > 0) {
                timer -= Time.deltaTime;
            } else if (timer <= 0) {
                restart = 0;
                state = GAME;
                timer = 2;
                if (sound) {
                    src.Stop();
                    src.loop = false;
                    src.clip = blast;
                    src.Play();
                }
            }
        } else if (state == GAME) {
            if(timer > 0) {
                timer -= Time.deltaTime;
            }

            // When time runs out with score 0 the match is tied, so 30 s of extra time are
            // granted; otherwise it ends with a 3 s timer before a restart is accepted.
            if (gameTimer > 0) {
                gameTimer -= Time.deltaTime;
            } else {
                if (score == 0) {
                    gameTimer = 30;
                } else {
                    state = END;
                    timer = 3;
                }
            }
            
        } else if (state == PAUSE) {
            if (timer > 0) {
                timer -= Time.deltaTime;
            }
        } else if (state == GOAL) {
            if (timer > 0) {
                timer -= Time.deltaTime;
            } else {
                // After the goal pause, play resumes through START only once restart is positive;
                // until then the state stays GOAL.
                if (restart > 0) {
                    state = START;
                    timer = 2;

                }
            }
        } else if (state == END) {
            if (timer > 0) {
                timer -= Time.deltaTime;
            }
            // timer must pass below 0 (not just reach it) and a restart must be pending; then the
            // match length and score are reset and a new START begins.
            if (timer < 0 && restart > 0) {
                gameTimer = gameTimerSet;
                state = START;
                timer = 2;
                score = 0;
            }
        }


        VRTime.text = gameTimer.ToString("F0");
        if (!VRScore[0].text.Equals(score)) {
            VRScore[0].text = VRScore[1].text = score.ToString();
        }

        // Runs every frame in every state, so possession and its particle indicator keep updating
        // even in the menu.
        ArbiterBallPosession();

        // Escape from any other state returns to MENU and resets time and score; escape stays true
        // here, and Goal reads it to restore goal sizes. In MENU it quits the application.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (state != MENU) {
                escape = true;
                restart = 5;
                state = MENU;
                gameTimer = gameTimerSet;
                score = 0;
            } else if (state == MENU) {
                Application.Quit();
            }


        }
        
        // The else-if chain handles at most one of these keys per frame. R marks a restart and
        // restores both goal sizes in the shared arrays.
        if (Input.GetKeyUp(KeyCode.R)){
            restart = 5;
            goalHeight[0] = goalHeightSet;
            goalHeight[1] = goalHeightSet;
            goalWidth[0] = goalWidthSet;
            goalWidth[1] = goalWidthSet;
        } else if (Input.GetKeyUp("m")){
            sound = !sound;
        } else if (Input.GetKeyUp("1")){
            isBot[0] = !isBot[0];
            UpdatePlayersInfoText();
        } else if (Input.GetKeyUp("2")){
            isBot[1] = !isBot[1];
            UpdatePlayersInfoText();
        } else if (Input.GetKeyUp("3")) {
            // Bot level steps by 0.1 and wraps to 0 once it exceeds 1, e.g. 0.7 → 0.8 → 0.9 →
            // about 1.0 → 0 (float steps decide the exact wrap), then the labels are redrawn.
            levelMod[0] += 0.1f;
            if (levelMod[0] > 1f) { 
                levelMod[0] = 0f; 
            }
            UpdatePlayersInfoText();
        } else if (Input.GetKeyUp("4")) {
            levelMod[1] += 0.1f;
            if (levelMod[1] > 1f) { levelMod[1] = 0f; }
            UpdatePlayersInfoText();
        } else if (Input.GetKeyUp("c")) {
            map = !map;

            // With the map on, each player's half-screen view narrows to the left 75%, leaving the
            // right quarter to the map camera; off restores full-width top and bottom halves.
            if(map){
                camM.SetActive(true);
                cam0.GetComponent<Camera>().rect = new Rect(0, 0.5f, 0.75f, 0.5f);
                cam1.GetComponent<Camera>().rect = new Rect(0, 0f, 0.75f, 0.5f);
            } else {
                cam0.GetComponent<Camera>().rect = new Rect(0, 0.5f, 1f, 0.5f);
                cam1.GetComponent<Camera>().rect = new Rect(0, 0f, 1f, 0.5f);
                camM.SetActive(false);
            }
        } else if (Input.GetKeyUp("v")) {
            VR = !VR;
            ManageVR();
        }
    }

    /// <summary>
    /// Bot labels show the level times ten with no decimals, e.g. 0.7 → "Bot 7"; humans are named
    /// by their flag value.
    /// </summary>
    private void UpdatePlayersInfoText() {
        if (isBot[0]) {
            VRTextPlayer[0].text = "Bot " + (levelMod[0] * 10).ToString("F0");
        } else { 
            VRTextPlayer[0].text = "Player 1";
        }

        if (isBot[1]) {
            VRTextPlayer[1].text = "Bot " + (levelMod[1] * 10).ToString("F0");
        } else {
            VRTextPlayer[1].text = "Player -1";
        }
    }

    /// <summary>
    /// Resolves possession into lastHold and shows it with one of three particle systems. While
    /// either player holds the ball, holdingTimer is refreshed to 2 s.
    /// </summary>
    private void ArbiterBallPosession() {
        if (holdsBall[0] != 0 && holdsBall[1] != 0) {
            // If both hold, the larger ballInDistance wins; if the two are equal, lastHold keeps
            // its previous value.
            if (ballInDistance[0] > ballInDistance[1]) { lastHold = flag[0];} 
            else if (ballInDistance[0] < ballInDistance[1]) { lastHold = flag[1]; }
            holdingTimer = 2;
        } else if (holdsBall[0] != 0){
            lastHold = flag[0];
            holdingTimer = 2;
        } else if (holdsBall[1] != 0) {
            lastHold = flag[1];
            holdingTimer = 2;
        } else {
            // After release, possession lasts until holdingTimer drops below 0, about 2 s, then
            // becomes neutral (0).
            if (holdingTimer < 0) { 
                lastHold = 0;
            } else { 
                holdingTimer-= Time.deltaTime;
            }
        }

        // The isPlaying check restarts the particles only when the owner changes, so they are not
        // replayed every frame.
        if (lastHold == GameController.flag[0]) {
            if (!ps[0].isPlaying) {
                ps[0].Play();
                ps[1].Stop();
                ps[2].Stop();
            }
        } else if (lastHold == GameController.flag[1]){
            if (!ps[1].isPlaying) {
                ps[0].Stop();
                ps[1].Play();
                ps[2].Stop();
            }
        } else if (lastHold == 0) {
            if (!ps[2].isPlaying) {
                ps[0].Stop();
                ps[1].Stop();
                ps[2].Play();
            }
        }
    }

    /// <summary>
    /// Toggles between the XR rig and the flat split-screen cameras. Turning VR on enables the
    /// VRControl component on "Player+", hides all flat cameras and starts the XR subsystems;
    /// turning it off reverses this.
    /// </summary>
    private void ManageVR() {
        if (VR) {
            GameObject.Find("Player+").GetComponent<VRControl>().enabled = true;
            cam0.SetActive(false);
            cam1.SetActive(false);
            camM.SetActive(false);
            XRSettings.enabled = true;
            XRGeneralSettings.Instance.Manager.StartSubsystems();
            XRRig.SetActive(true);
            XRSettings.LoadDeviceByName("oculus display");
            Debug.Log("VR Device:" + XRSettings.loadedDeviceName);

        } else {
            GameObject.Find("Player+").GetComponent<VRControl>().enabled = false;
            Debug.Log("VR Device:" + XRSettings.loadedDeviceName);
            XRRig.SetActive(false);
            XRSettings.LoadDeviceByName("");
            XRGeneralSettings.Instance.Manager.StopSubsystems();
            XRSettings.enabled = false;

            cam0.SetActive(true);
            cam1.SetActive(true);
            // The map camera returns only if the map is on, keeping it in step with the C toggle.
            if (map) {
                camM.SetActive(true);
            }

        }
    }
    /// <summary>
    /// Immediate-mode GUI that redraws every call: controls help and menu hints are hidden in
    /// present mode, and a centered label shows the state.
    /// </summary>
    private void OnGUI() {
        if (state == MENU && !present) {
            // Sizes scale with screen width, e.g. 1920 px gives 24 pt for help text, 32 pt for the
            // state label and 48 pt for the timer.
            GUI.skin.label.fontSize = Screen.width / 80;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUILayout.BeginArea(new Rect(10, 10, Screen.width / 3, Screen.height / 2));
            GUILayout.Label("move: asdw");
            GUILayout.Label("blast: left control or f");
            GUILayout.Label("jump: left shift or g");
            GUILayout.EndArea();

            GUI.skin.label.fontSize = Screen.width / 80;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUILayout.BeginArea(new Rect(10, Screen.height / 2 + 10, Screen.width / 3, Screen.height / 2 - 10));
            GUILayout.Label("move: arrows");
            GUILayout.Label("blast: right control or k");
            GUILayout.Label("jump: right shift or l");
            GUILayout.EndArea();
        }

        GUI.skin.label.fontSize = Screen.width / 60;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        // Centered box half the screen wide, starting at a quarter of the width.
        GUILayout.BeginArea(new Rect( Screen.width /2 - Screen.width / 4, 10, Screen.width / 2, Screen.height / 2));

        // Main Menu ~ session state menu
        if (state == MENU) {
            GUILayout.Label("MENU");

            if (!present) {
                GUILayout.Label("Keys 1 + 2: switch bots");
                GUILayout.Label("3 + 4: bot difficulty");
                GUILayout.Label("5 + 6: game length");
            
                if (timer<=0) {
                    GUILayout.Label("Press blast to start");
                }
            }
        } if(state == START) {
            if (!isBot[0]) { GUILayout.Label("Ready Player 1"); }
            if (!isBot[1]) { GUILayout.Label("Ready Player -1"); }
            if (isBot[0] && isBot[1]) { GUILayout.Label("Ready!"); }
        } if(state == GAME && timer > 0) {
            GUILayout.Label("GO!");
        } if(state == GOAL) {
            GUILayout.Label("GOAL!");
            // Since timer starts at timerGoal (7, or 2 in test), this prompt shows from the first
            // goal frame in present mode.
            if (timer<8 && present) {
                GUILayout.Label("Press blast to continue");
            }
        } if (state == END) {
            GUILayout.Label("GAME OVER");
            if (timer<0 && !present) {
                GUILayout.Label("Press blast to restart");
                GUILayout.Label("Press jump for menu");
            }
        }
        GUILayout.EndArea();

        if (!present) {
            // game timer placed over the middle
            GUI.skin.label.fontSize = Screen.width / 40;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            // Box a tenth of the screen wide and high, offset left by a twentieth so the timer
            // sits near the screen center.
            GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width / 20, Screen.height / 2 - Screen.height / 40f, Screen.width / 10, Screen.height / 10f));
            GUILayout.Label(gameTimer.ToString("F0"));
            GUILayout.EndArea();
        }
    }
}
