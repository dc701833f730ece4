/*
 * Pooled particle effect that returns itself to the object pool once its particle system's main
 * duration has passed after each activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EvbeVan.GGJ2018Game
{
    public class ParticleScript : PoolableObject
    {
        [SerializeField]
        ParticleSystem m_ParticleSystem;

        void OnEnable()
        {
            // Stopping first keeps a single timer running when the object is disabled and
            // re-enabled from the pool.
            StopCoroutine("AutoDestroy");
            StartCoroutine("AutoDestroy");
        }

        IEnumerator AutoDestroy()
        {
            yield return new WaitForSeconds(m_ParticleSystem.main.duration);

            RemoveObject();
        }
    }
}
