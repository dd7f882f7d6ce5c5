/*
 * Clears all particles from every particle system on this object and its children when it is
 * enabled and again when it is disabled.
 */
using UnityEngine;

//Buff持续时间开始时， 有些粒子效果需要强制清理一下
public class BuffStartCleaner : MonoBehaviour 
{
    void OnEnable()
    {
        ParticleSystem[] particleSystem = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystem.Length; i++)
        {
            particleSystem[i].Clear();
        }
    }

    void OnDisable()
    {
        ParticleSystem[] particleSystem = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystem.Length; i++)
        {
            particleSystem[i].Clear();
        }
    }
}
