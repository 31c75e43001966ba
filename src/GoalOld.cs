/*
 * Swings a goal about the middle like Goal, but in every state and with no size changes. It
 * measures the mouth from the renderer's world bounds in x and does not check height. A crossing
 * sets restart to 5 and adjusts the score under the same possession rule, without entering the
 * GOAL state.
 */
using UnityEngine;

public class GoalOld : MonoBehaviour
{

    private float direction = 1f;
    float angle = 5f;
    Transform middle;
    Transform ball;
    MeshRenderer meshRenderer;
    int flag;

    // Start is called before the first frame update
    void Start(){
        middle = GameObject.Find("Middle").transform;
        ball = GameObject.Find("Ball").transform;
        meshRenderer = GetComponent<MeshRenderer>();
        if (name.Equals("Goal+")){
            direction = 1f;
            flag = 1;
        }
        else{
            direction = -1f;
            flag = -1;
        }
    }

    // Update is called once per frame
    void Update(){
        // Same ±5° swing reversal as in Goal.
        if (direction < 0){
            if (transform.rotation.eulerAngles.x < 180){
                if(transform.rotation.eulerAngles.x > angle){
                    direction = 1f;
                }
            }
        }

        if (direction > 0){
            if (transform.rotation.eulerAngles.x > 180){
                if (transform.rotation.eulerAngles.x < 360 - angle){
                    direction = -1f;
                }
            }
        }
        // meshRenderer.bounds is a world-space box, so the x range is the center ± half the box
        // width, and it grows as the goal tilts.
        if (flag == -1 && ball.position.z > transform.position.z &&
            ball.position.x > transform.position.x - meshRenderer.bounds.size.x * 0.5f && ball.position.x < transform.position.x + meshRenderer.bounds.size.x * 0.5f || 
            flag == 1 && ball.position.z < transform.position.z &&
            ball.position.x > transform.position.x - meshRenderer.bounds.size.x * 0.5f && ball.position.x < transform.position.x + meshRenderer.bounds.size.x * 0.5f  ) {
            Debug.Log("Goal!");
            // Each frame the ball stays past the line, this block runs again; clearing lastHold
            // stops the score from changing again.
            GameController.restart = 5;
            if (this.name.Equals("Goal+") && GameController.lastHold == GameController.flag[1]) {
                GameController.score -= 1;
            } else if(this.name.Equals("Goal-") && GameController.lastHold == GameController.flag[0]) {
                GameController.score += 1;
            }
            GameController.lastHold = 0;
            

        }
    }

    void FixedUpdate(){
        transform.RotateAround(middle.position, Vector3.forward * direction, 0.5f * Time.fixedDeltaTime);
    }




}
