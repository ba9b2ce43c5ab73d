/*
 * When the assigned enemy enters this trigger, otherParticle stops and myParticle starts playing.
 */
using UnityEngine;

public class WindParticle : MonoBehaviour
{
    public GameObject enemyThatTriggers;
    public ParticleSystem otherParticle;
    public ParticleSystem myParticle;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject == enemyThatTriggers)
        {
            otherParticle.Stop();
            myParticle.Play();
        }
    }
}
