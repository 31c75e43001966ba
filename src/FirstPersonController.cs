/*
 * Reads one player's input, or runs a simple bot, and drives that player's body and the shared
 * game-state flow. Update checks grounding with a downward ray. Then, by GameController.state, it
 * either gathers movement, jump and fire input during play or handles the presses that move
 * between menu, start, pause, goal and end. FixedUpdate turns the stored inputX, inputY and jump
 * fields into forces, and AIMove fills those inputs for bots after random delays.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(GravityBody))]
public class FirstPersonController : MonoBehaviour
{
    public float jumpForce = 220;
    public LayerMask groundedMask;
    private Rigidbody rb;
    private float inputX, inputY;
    [SerializeField]
    private float moveForce = 5000;
    private Transform goal;
    [SerializeField]
    private AudioSource srcDrive;
    [SerializeField]
    private AudioClip drive;
    [SerializeField]
    private AudioClip clipJump;
    [SerializeField]
    private int player;
    private int otherPlayer;
    /// <summary>
    /// modHold scales movement force: 0.75 while this player holds the ball, 1 otherwise.
    /// </summary>
    private float modHold = 0.75f;
    private bool jump;
    /// <summary>
    /// Seconds until the bot decides again; starting at 0, the first decision comes after one
    /// frame's countdown.
    /// </summary>
    private float decisiontime;
    private float keyDownTime;
    void Start()
    {
        // Player 0 takes the object named Goal- and player 1 Goal+, used by the bot's steering;
        // otherPlayer indexes the opponent in the shared arrays.
        if (player == 0)
        {
            goal = GameObject.Find("Goal-").transform;
            otherPlayer = 1;
        }
        else
        {
            goal = GameObject.Find("Goal+").transform;
            otherPlayer = 0;
        }
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        RaycastHit hit;
        // Grounded needs a downward hit within 1.3 units; a human shot also stores the hit distance
        // in heightOfJump.
        if (Physics.Raycast(new Ray(transform.position, -transform.up), out hit, 5f, groundedMask) && hit.distance < 1.3f)
        {
            GameController.grounded[player] = true;
        }
        else
        {
            GameController.grounded[player] = false;
        }
        if (GameController.state == GameController.GAME)
        {
            // A press is only latched here; FixedUpdate consumes it and jumps only if grounded.
            if (Input.GetButtonDown(GameController.jump[player]))
            {
                jump = true;
            }


            if (GameController.holdsBall[player] == GameController.flag[player])
            {
                modHold = 0.75f;
            }
            else
            {
                modHold = 1f;
            }

            if (!GameController.isBot[player])
            {
                // A release within 0.3 s of pressing fire is a shot; holding longer sets
                // pushField, one flag shared by both players, which clears when no fire key is
                // held.
                if (Input.GetKeyUp(GameController.fireButton[player]) || Input.GetKeyUp(GameController.fireKey[player]) || Input.GetKeyUp(GameController.fireKeyAlt[player]))

                {
                    if (keyDownTime < 0.3f)
                    {
                        GameController.shot[player] = true;
                        GameController.heightOfJump[player] = hit.distance;
                    }
                    keyDownTime = 0;
                }
                else if (Input.GetKey(GameController.fireButton[player]) || Input.GetKey(GameController.fireKey[player]) || Input.GetKey(GameController.fireKeyAlt[player]))
                {
                    keyDownTime += Time.deltaTime;
                    if (keyDownTime > 0.3f)
                    {
                        GameController.pushField = true;
                    }
                }
                else
                {
                    GameController.pushField = false;
                    keyDownTime = 0;
                }
            }
            // Axes are read only on the ground, so an airborne player keeps the last input.
            if (GameController.grounded[player])
            {
                if (!GameController.isBot[player])
                {
                    inputX = Input.GetAxisRaw(GameController.HorizontalAxes[player]);
                    inputY = Input.GetAxisRaw(GameController.VerticalAxes[player]);
                }
                else
                {
                    AIMove();
                }
            }
            // Diagonal input is scaled by about 1/√2: 1 and 1 become 0.707 each.
            if (Mathf.Abs(inputY) + Mathf.Abs(inputX) > 1.5)
            {
                inputY *= 0.707f;
                inputX *= 0.707f;
            }

            if (GameController.sound)
            {
                if (Mathf.Abs(rb.velocity.magnitude) > 0)
                {
                    // Engine pitch follows speed: 10 gives 0.5, and 20 or more gives the 1 cap.
                    srcDrive.pitch = Mathf.Clamp(Mathf.Abs(rb.velocity.magnitude * 0.05f), 0.01f, 1f);
                }

                if (inputX != 0 || inputY != 0)
                {
                    if (!srcDrive.isPlaying)
                    {
                        srcDrive.clip = drive;
                        srcDrive.loop = true;
                        srcDrive.Play();
                    }
                }
                else if (inputX == 0 && inputY == 0 && srcDrive.isPlaying && srcDrive.clip.Equals(drive))
                {

                    srcDrive.Stop();
                }
            }
            else
            {
                if (srcDrive.isPlaying)
                    srcDrive.Stop();
            }
        }
        else if (GameController.state == GameController.MENU)
        {
            srcDrive.Stop();
            if (Input.GetKeyUp(GameController.fireButton[player]) || Input.GetKeyUp(GameController.fireKey[player]) || Input.GetKeyUp(GameController.fireKeyAlt[player]))

            {
                // Leaving the menu sets START with a one-second timer; Ball adds its kickoff while
                // the state is START and the timer is at or below zero.
                GameController.escape = false;
                GameController.state = GameController.START;
                GameController.timer = 1;
            }
        }
        else if (GameController.state == GameController.PAUSE)
        {
            srcDrive.Stop();
            if (GameController.timer < 0)
            {
                if (Input.GetKeyUp(GameController.fireButton[player]) || Input.GetKeyUp(GameController.fireKey[player]) || Input.GetKeyUp(GameController.fireKeyAlt[player]))
                {
                    GameController.state = GameController.GAME;
                }
            }
        }
        else if (GameController.state == GameController.GOAL)
        {
            srcDrive.Stop();
            // Fire skips the goal screen once the timer is more than 1 below timerGoal; raising
            // restart makes Ball return to its start position.
            if (GameController.timer < GameController.timerGoal - 1)
            {
                if (Input.GetKeyUp(GameController.fireButton[player]) || Input.GetKeyUp(GameController.fireKey[player]) || Input.GetKeyUp(GameController.fireKeyAlt[player]))
                {
                    GameController.timer = 0;
                    GameController.restart = 5;
                }
            }
            if (GameController.timer < 0)
            {
                GameController.restart = 5;
            }
        }
        else if (GameController.state == GameController.END)
        {
            srcDrive.Stop();
            if (GameController.timer < 0)
            {
                if (Input.GetKeyUp(GameController.fireButton[player]) || Input.GetKeyUp(GameController.fireKey[player]) || Input.GetKeyUp(GameController.fireKeyAlt[player]))
                {
                    GameController.restart = 5;
                }
            }
            // Jump on the end screen returns to the menu, clearing the score and resetting the
            // game timer to gameTimerSet.
            if (GameController.timer < 0 && Input.GetButtonDown(GameController.jump[player]))
            {
                GameController.state = GameController.MENU;
                GameController.score = 0;
                GameController.restart = 5;
                GameController.gameTimer = GameController.gameTimerSet;
            }
        }
    }

    void FixedUpdate()
    {
        if (GameController.state == GameController.GAME)
        {
            // Forward and right are the player's local axes, so input moves relative to facing;
            // holding the ball cuts the force to 75%.
            rb.AddForce((transform.forward * inputY + transform.right * inputX) * moveForce * modHold);

            if (jump)
            {
                if (GameController.grounded[player])
                {
                    rb.AddForce(transform.up * jumpForce);
                    jump = false;
                }
                else
                    jump = false;
            }
            if (!GameController.grounded[player])
            {
                // While airborne, an extra downward push of 3% of jumpForce (6.6 with the default
                // 220) is added each step.
                rb.AddForce(-transform.up * jumpForce * 0.03f);
            }
        }
    }

    void AIMove()
    {
        // Decisions run only when the countdown is below zero; between them the last inputs stay
        // in place.
        if (decisiontime < 0)
        {
            float diffZ = Mathf.Abs(goal.position.z - transform.position.z);
            float diffX = Mathf.Abs(goal.position.x - transform.position.x);
            // Without the ball, inputY follows dotVW and steering follows dotNW below a dotVW of
            // 0.99. Integer Random.Range(0, 10) returns 0 to 9, so a shot is one in ten, only
            // while both players have the ball in range.
            if (GameController.holdsBall[player] == 0)
            {
                inputY = GameController.dotVW[player];

                //x
                if (GameController.dotVW[player] < 0.99f)
                {
                    inputX = -GameController.dotNW[player] * 2;
                }

                //shoot
                if ((UnityEngine.Random.Range(0, 10) < 1) && (GameController.ballInDistance[player] > 0) && (GameController.ballInDistance[otherPlayer] > 0))
                {
                    GameController.shot[player] = true;
                }
            }
            else
            {
                // More than 4 units from the goal in z, the bot drives forward; within 90 in z and
                // the opponent's goalWidth in x, it shoots half the time, also jumping when
                // goalHeight exceeds 1.7.
                if (diffZ > 4)
                {

                    inputY = 1;
                    if (diffZ < 90 && diffX < GameController.goalWidth[otherPlayer] && UnityEngine.Random.Range(0, 10) < 5)
                    {
                        if (GameController.goalHeight[otherPlayer] > 1.7f)
                        {
                            jump = true;
                        }

                        GameController.shot[player] = true;
                    }
                }
                else
                {
                    // Within 4 units in z it reverses, jumping seven times in ten when lined up
                    // with the goal.
                    inputY = -1;
                    if (diffZ < 90 && diffX < GameController.goalWidth[otherPlayer])
                    {
                        if (UnityEngine.Random.Range(0, 10) < 7)
                        {
                            jump = true;
                        }

                    }
                }

                // A positive dot with -transform.right means the goal lies to the player's left,
                // so inputX becomes -1; exactly zero leaves inputX unchanged.
                if (Vector3.Dot(-transform.right, goal.position - transform.position) > 0)
                {
                    inputX = -1;
                }
                else
                {
                    if (Vector3.Dot(-transform.right, goal.position - transform.position) < 0)
                    {
                        inputX = 1;
                    }
                }
            }
            // The next delay is drawn between levelMod and 0.1 + 2 × levelMod: a levelMod of 0.2
            // gives 0.2 to 0.5 seconds.
            decisiontime = UnityEngine.Random.Range(GameController.levelMod[player], 0.1f + GameController.levelMod[player] * 2f);
        }
        decisiontime -= Time.deltaTime;
    }
}
