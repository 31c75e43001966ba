/*
 * Turns this object into one of two swinging goals whose mouth narrows and rises each time it is
 * scored on. Start decides from the object name whether it is the player 0 goal ("Goal+") or the
 * player 1 goal, then applies the shared size from GameController. During GAME, FixedUpdate
 * rotates it about the middle while Update reverses the swing and tests the ball against the side
 * markers E and W and the marker S. A goal counts only if the opponent last held the ball; it
 * updates the score, switches to GOAL, and shrinks this goal through the shared arrays.
 */
using System;
using UnityEngine;

public class Goal : MonoBehaviour
{
    [SerializeField] private ParticleSystem goalHit;
    private AudioSource src;
    private Transform middle;
    private Transform e;
    private Transform w;
    private Transform s;
    private Transform sp;
    private Transform ball;
    private float direction = 1f;
    float angle = 5f;
    int flag;
    int player;

    void Start() {
        middle = GameObject.Find("Middle").transform;
        ball = GameObject.Find("Ball").transform;
        src = GetComponent<AudioSource>();
        e = transform.Find("E");
        w = transform.Find("W");
        s = transform.Find("S");
        sp = transform.Find("Sp");

        if (name.Equals("Goal+")) {
            direction = 1f;
            flag = 1;
            player = 0;
        }
        else {
            direction = -1f;
            flag = -1;
            player = 1;
        }
        SetGoalWidthHeight(GameController.goalWidth[player], GameController.goalHeight[player]);
    }

    void Update() {
        
        // Restores the default size at match end or after Escape; the width check limits this to
        // once, not every frame.
        if (GameController.state == GameController.END || GameController.escape) {
            if (GameController.goalWidth[player] != GameController.goalWidthSet) {
                GameController.goalWidth[player] = GameController.goalWidthSet;
                GameController.goalHeight[player] = GameController.goalHeightSet;
                SetGoalWidthHeight(GameController.goalWidth[player], GameController.goalHeight[player]);
            }
        }

        if (GameController.state == GameController.GAME) {
            // Reverses the swing when the x angle leaves a ±5° band: going negative and above 5°
            // (e.g. 5.2) flips to +1, going positive and below 355° (e.g. 354.8) flips to -1.
            if (direction < 0) {
                if (transform.rotation.eulerAngles.x < 180) {
                    if (transform.rotation.eulerAngles.x > angle) {
                        direction = 1f;
                    }
                }
            }

            if (direction > 0) {
                if (transform.rotation.eulerAngles.x > 180) {
                    if (transform.rotation.eulerAngles.x < 360 - angle) {
                        direction = -1f;
                    }
                }
            }

            // && binds tighter than ||, giving one full clause per goal: the ball must be past the
            // goal plane on this goal's side in z, between the W and E markers in x, and above S
            // in y.
            if (flag == -1 && ball.position.z > transform.position.z &&
                ball.position.x < w.position.x &&
                ball.position.x > e.position.x &&
                ball.position.y > s.position.y || flag == 1 && ball.position.z < transform.position.z &&
                ball.position.x < w.position.x &&
                ball.position.x > e.position.x &&
                ball.position.y > s.position.y) {
                
                bool isGoal = false;
                // Goal+ counts only when player 1 (flag -1) last held the ball, lowering the
                // score; Goal- counts only for player 0 and raises it. Without that possession the
                // ball passes with no effect.
                if (name.Equals("Goal+") && GameController.lastHold == GameController.flag[1]) {
                    GameController.score--;
                    isGoal = true;
                }
                else if (name.Equals("Goal-") && GameController.lastHold == GameController.flag[0]) {
                    GameController.score++;
                    isGoal = true;
                }
                if (isGoal) {
                    if (GameController.sound) {
                        src.Play();
                    }

                    var particles = Instantiate(goalHit, ball.position, Quaternion.identity);
                    particles.transform.parent = transform;
                    GameController.state = GameController.GOAL;
                    GameController.timer = GameController.timerGoal;
                    // Clearing lastHold and leaving GAME keep the same ball crossing from scoring
                    // again on later frames.
                    GameController.lastHold = 0;
                    ball.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    // Each goal conceded narrows the half-width by 0.5 down to 1 (6.5 → 6.0 … 1.0,
                    // eleven steps) and raises the height by 0.25 up to 3 (twelve steps).
                    if (GameController.goalWidth[player] > 1f) {
                        GameController.goalWidth[player] -= 0.5f;
                    }
                    if (GameController.goalHeight[player] < 3f) {
                        GameController.goalHeight[player] += 0.25f;
                    }
                    SetGoalWidthHeight(GameController.goalWidth[player], GameController.goalHeight[player]);
                }
            }
        }
    }
    void FixedUpdate() {
        if(GameController.state == GameController.GAME) { 
            transform.RotateAround(middle.position, Vector3.forward * direction, 0.5f * Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// goalwidthHalve is a half-width: W and E go to ±half in local z, and S is scaled to the full
    /// width plus 0.5, e.g. 6.5 → 13.5. height lifts W, E, S and Sp above their base offsets.
    /// </summary>
    private void SetGoalWidthHeight(float goalwidthHalve, float height) {
        w.localPosition = new Vector3(w.localPosition.x, -1.5f + height, goalwidthHalve);
        e.localPosition = new Vector3(e.localPosition.x, -1.5f + height, -goalwidthHalve);
        s.localPosition = new Vector3(s.localPosition.x, -2.5f + height, s.localPosition.z);
        s.localScale = new Vector3(goalwidthHalve * 2 + 0.5f, s.localScale.y, s.localScale.z);
        sp.localPosition = new Vector3(sp.localPosition.x, -5.17f + height, sp.localPosition.z);


    }

}
