/*
 * Pulls, holds, shoots and knocks loose the ball for one player on each physics step. FixedUpdate
 * stores the ball's offset from an anchor in front of the player. Within 3 units it picks a shot,
 * a knock-loose push or the pull; beyond that it clears the player's hold state. shot is cleared
 * at the end of every step, so a request set in Update counts only if the ball is within 2 units
 * at the next step.
 */
using UnityEngine;

public class EnergyField : MonoBehaviour
{
    private float forceAnchor = 3;
    private Rigidbody ball;
    private Rigidbody rb;
    [SerializeField]
    private float attractMod = 5, pushForce = 55000, holdingForce = 1f;
    [SerializeField]
    private AudioSource src;
    [SerializeField]
    private AudioClip fire;
    [SerializeField]
    private AudioClip dribble;
    [SerializeField]
    private ParticleSystem electro;
    [SerializeField]
    private ParticleSystem electroPush;
    [SerializeField]
    private int player;
    // Start is called before the first frame update
    void Start()
    {
        ball = GameObject.Find("Ball").GetComponent<Rigidbody>();
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        // Offset from the ball to an anchor 3 units ahead and 1 up. It is shared through
        // GameController and also drives the pull below.
        GameController.distanceToBall[player] = (transform.position + (transform.forward * forceAnchor) + transform.up) - ball.transform.position;

        if (GameController.distanceToBall[player].magnitude < 3f)
        {
            if (GameController.shot[player] && GameController.distanceToBall[player].magnitude < 2)
            {

                GameObject childField = Instantiate(electroPush.gameObject, transform.position + (transform.forward * forceAnchor) + transform.up, Quaternion.identity);
                childField.transform.parent = transform;
                if (GameController.isBot[player])
                {
                    ball.AddForce(transform.forward * pushForce * Time.fixedDeltaTime);
                }
                else
                {
                    // A human shot goes along the flat line from player to ball, ignoring height;
                    // a bot shot goes straight along the player's facing.
                    ball.AddForce(new Vector3(ball.position.x - transform.position.x, 0f, ball.position.z - transform.position.z).normalized * pushForce * Time.fixedDeltaTime);
                }
                rb.AddForce(-transform.forward * pushForce * 10);
                GameController.shot[player] = false;
                GameController.holdsBall[player] = 0;
                GameController.ballInDistance[player] = 0;
                // The push is applied in the physics step, so the shot starts from rest.
                ball.velocity = Vector3.zero;
                GameController.shotStartPos[player] = transform.position;
                if (GameController.sound)
                {
                    src.clip = fire;
                    src.Play();
                }
            }
            else if (GameController.lastHold != GameController.flag[player] && GameController.pushField)
            {
                Instantiate(electro, ball.position, Quaternion.identity);
                if (GameController.sound)
                {
                    src.clip = dribble;
                    src.Play();
                }
                ball.AddForce(rb.velocity * 0.2f);
                GameController.holdsBall[player] = 0;
                GameController.ballInDistance[player] = 0;
            }

            else
            {
                // Time.deltaTime inside FixedUpdate equals the fixed step, so this counts seconds
                // in range; after 0.5 s the player holds the ball.
                GameController.ballInDistance[player] += Time.deltaTime;
                if (GameController.ballInDistance[player] > 0.5f)
                {
                    GameController.holdsBall[player] = GameController.flag[player];
                    if (GameController.lastHold == GameController.flag[player])
                    {
                        // A ball this player last held gets double pull and a sideways push from
                        // the player's world-x speed, in opposite directions for players 0 and 1.
                        holdingForce = 2f;
                        if (player == 0)
                            ball.AddForce(-transform.right * rb.velocity.x * 3);
                        else if (player == 1)
                            ball.AddForce(transform.right * rb.velocity.x * 3);
                    }
                    else
                    {
                        holdingForce = 1f;
                    }
                }
                else
                {
                    GameController.holdsBall[player] = 0;
                }
                // The pull scales with the offset: an offset of 2 with attractMod 5, holdingForce
                // 2 and a 0.02 step gives 0.4. Above speed 30 the ball keeps 80% of its velocity
                // per step.
                ball.AddForce(GameController.distanceToBall[player] * attractMod * holdingForce * Time.fixedDeltaTime);
                if (ball.velocity.magnitude > 30)
                {
                    ball.velocity *= 0.8f;
                }
            }
        }
        else
        {
            GameController.holdsBall[player] = 0;
            GameController.ballInDistance[player] = 0;
        }

        GameController.shot[player] = false;
    }
}
