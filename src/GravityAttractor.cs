/*
 * Pulls rigidbodies toward the shared middle point or makes them hover a set distance above the
 * ground beneath them, and can turn them to match the local up direction. GravityBody calls
 * Attract for each body every physics step.
 */
using UnityEngine;

public class GravityAttractor : MonoBehaviour
{
    public float gravity = -9.8f;
    private float floatingHeight = 2.5f;
    float hMod;
    public Transform middle;
    public LayerMask groundedMask;



    private void Awake()
    {
        middle = GameObject.Find("Middle").transform;
    }


    /// <summary>
    /// gravityUp points from the middle to the body. Hovering bodies cast a ray toward the middle
    /// up to 20 units and only get a force on a hit on groundedMask.
    /// </summary>
    public void Attract(Rigidbody body, float gravityMod, bool rotation, bool isGravitating) {
        var gravityUp = (body.position - middle.transform.position).normalized;
        RaycastHit hit = new RaycastHit();
        
        if (isGravitating) {       
            if(Physics.Raycast(new Ray(body.transform.position, -gravityUp), out hit, 20, groundedMask)) {

                // While a player holds the ball, the hover height shifts by that player's
                // heightOfJump minus 1.2; hMod is a field, so it keeps its last value if lastHold
                // matches neither flag.
                if (GameController.lastHold != 0) {
                    if (GameController.lastHold == GameController.flag[0]) {
                        hMod = GameController.heightOfJump[0] - 1.2f;
                    } else if (GameController.lastHold == GameController.flag[1] ) {
                        hMod = GameController.heightOfJump[1] - 1.2f;
                    } 
                } else { 
                    hMod = 0f; 
                }

                // The cubed offset keeps its sign: 3.5 above ground with hMod 0 gives (1)³ = 1
                // toward the middle, 1.5 gives -1 away, so the body settles at 2.5 + hMod.
                body.AddForce(-gravityUp * Mathf.Pow(hit.distance - floatingHeight - hMod, 3));
            }

            
        } else {
            // gravity is negative, so this pulls toward the middle, scaled by the body's
            // gravityMod.
            body.AddForce(gravityUp * gravity * gravityMod);
        }

        if (rotation) {
            var bodyUp = body.transform.up;
            // Turns the body by the small angle from a blend of 95% gravityUp and 5% bodyUp to
            // gravityUp, one small step per call.
            body.rotation = Quaternion.FromToRotation(Vector3.Lerp(gravityUp, bodyUp, 0.05f), gravityUp) * body.rotation;
        }

    }

    
}
