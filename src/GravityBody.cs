/*
 * Gives a rigidbody the attractor's gravity instead of built-in gravity, applying it on each
 * physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]


public class GravityBody : MonoBehaviour
{
    GravityAttractor planet;
    Rigidbody rb;
    [SerializeField] bool rotation = true;
    [SerializeField] float gravityMod = 1f;
    [SerializeField] bool isGravitating;

    private void Awake() {
        planet = GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>();
        rb = GetComponent<Rigidbody>();
        rb.useGravity = false;
        // Frozen physics rotation leaves turning only to the explicit rotation set in Attract.
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    void FixedUpdate(){
        planet.Attract(rb, gravityMod, rotation, isGravitating);
    }



}
