using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	//This script will automatically destroy the particle gameobject when since it's not usefull for anymore when shuriken system has stopped emitting
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
 
	IEnumerator CheckIfAlive ()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();

		while(ps != null)
		{
			// Polls every half second, so removal can lag the last particle by up to 0.5 s;
			// IsAlive(true) includes children.
			yield return new WaitForSeconds(0.5f);
			if(!ps.IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive (false);
                }
				else
					GameObject.Destroy(this.gameObject);
				break;
			}
		}
	
	}
}
