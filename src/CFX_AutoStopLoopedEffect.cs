/*
 * Stops the particle system and its children once effectDuration seconds have passed since
 * enabling, then disables any CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;
    private float remainingTime;

    private void OnEnable()
    {
        remainingTime = effectDuration;
    }

    private void Update()
    {
        // The timer only counts while positive, so the stop runs once per enable.
        if (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;
            if (remainingTime <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);

                CFX_Demo_Translate translate = gameObject.GetComponent<CFX_Demo_Translate>();

                if (translate != null)
                {
                    translate.enabled = false;
                }
            }
        }
    }
}
