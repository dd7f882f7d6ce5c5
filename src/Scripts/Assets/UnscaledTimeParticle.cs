/************************************************
 * UnscaledTimeParticle
 * 缓解timescale导致粒子系统断层
 ***********************************************/

using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
	void Update ()
	{
		// Below a time scale of 1, the system is stepped by unscaled frame time each frame;
		// otherwise a paused system is resumed.
		if (TimeManager.timeScale < 1)
		{
			GetComponent<ParticleSystem>().Simulate (Time.unscaledDeltaTime, true,false);
		}
		else if (GetComponent<ParticleSystem>().isPaused)
		{
			GetComponent<ParticleSystem>().Play ();
		}
	}
}
