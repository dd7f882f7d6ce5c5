/*
 * Hides its GameObject once a lifetime set by StartParticle runs out in Update, or at once through
 * StopParticle.
 */
using UnityEngine;

public class SkillParticleIdenitfier : MonoBehaviour {
    public int idx;
    /// <summary>
    /// A negative value means no countdown is running. The starting 0 still counts, so the first
    /// Update hides the object unless StartParticle ran before it.
    /// </summary>
    float curLife = 0;
	// Update is called once per frame
	void Update () {
        if (curLife >= 0) {
            curLife -= Time.deltaTime;
            if (curLife < 0)
                gameObject.SetActive(false);
        }
	}
    public void StartParticle(float duration) {
        curLife = duration;
    }
    public void StopParticle() {
        curLife = -1;
        gameObject.SetActive(false);
    }
}
