/*
 * Runs the ball's kickoff, edge bounces and reset from shared GameController state each Update.
 * Start caches the body, audio source and spawn position. Update then kicks the ball, reflects it
 * off the arena edges while nobody holds it, and puts it back at spawn while
 * GameController.restart is positive.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{

    private AudioSource src;
    private Rigidbody rb;
    private Transform orb;
    private Vector3 startPos;
    /// <summary>
    /// bounds is the last in-arena position, where an escaping ball is put back; it is Vector3.zero
    /// until the first in-bounds frame.
    /// </summary>
    private Vector3 bounds, boundsRecoil;
    [SerializeField]
    private float startForce = 100;
    [SerializeField]
    private ParticleSystem electroBound;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        orb = GameObject.Find("Plasmorb").transform;
        src = this.transform.GetComponent<AudioSource>();
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.state == GameController.START)
        {
            if (GameController.timer <= 0)
            {
                // With the default startForce of 100 the force is drawn from -200 to 300, so it
                // can point either way; it is added on each frame the state is START and the timer
                // is at or below zero.
                rb.AddForce(transform.right * Random.Range(startForce - 300, startForce + 200));
            }
        }
        // Edges apply only while neither player holds the ball.
        if (GameController.holdsBall[0] == 0 && GameController.holdsBall[1] == 0)
        {
            float recoilfac = 1.0f;
            float rayDistance = 2f;
            // One axis is handled per frame, z first, each with a 2-unit margin: for an arenaHh of
            // 10, reflection starts above 12. A recoilfac of 1 keeps the speed.
            if (transform.position.z > GameController.arenaHh + rayDistance)
            {
                // Snaps back to the last in-bounds position, recorded in the last else below, then
                // flips only the z component.
                transform.position = bounds;
                Instantiate(electroBound, transform.position, Quaternion.identity);
                if (GameController.sound)
                {
                    src.Play();
                }

                boundsRecoil.x = rb.velocity.x;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = -rb.velocity.z * recoilfac;
                rb.velocity = boundsRecoil;
            }
            else if (transform.position.z < -GameController.arenaHh - rayDistance)
            {
                Instantiate(electroBound, transform.position, Quaternion.identity);
                if (GameController.sound)
                {
                    src.Play();
                }
                transform.position = bounds;

                boundsRecoil.x = rb.velocity.x;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = -rb.velocity.z * recoilfac;
                rb.velocity = boundsRecoil;
            }
            else if (transform.position.x > GameController.arenaWh + rayDistance)
            {
                Instantiate(electroBound, transform.position, Quaternion.identity);
                if (GameController.sound)
                {
                    src.Play();
                }

                transform.position = bounds;

                // As with z, only the x velocity flips.
                boundsRecoil.x = -rb.velocity.x * recoilfac;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = rb.velocity.z;
                rb.velocity = boundsRecoil;
            }
            else if (transform.position.x < -GameController.arenaWh - rayDistance)
            {
                Instantiate(electroBound, transform.position, Quaternion.identity);
                if (GameController.sound)
                {
                    src.Play();
                }
                transform.position = bounds;

                boundsRecoil.x = -rb.velocity.x * recoilfac;
                boundsRecoil.y = rb.velocity.y;
                boundsRecoil.z = rb.velocity.z;
                rb.velocity = boundsRecoil;
            }
            else
            {
                bounds = transform.position;
            }
        }

        // The ball stays stopped at startPos for every frame restart is positive.
        if (GameController.restart > 0)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            transform.position = startPos;
        }
    }
}
