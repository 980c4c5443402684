/*
 * When particles hit an object with a DinoController, passes damage to DinoController's static
 * SetDamage.
 */
using UnityEngine;

public class ParticleSys : MonoBehaviour {

    public float damage;

    public ParticleSys() {

    }

    void OnParticleCollision (GameObject other) {
        //粒子发射碰撞之后的操作
        if (other.GetComponent<DinoController>() != null)  {
            DinoController.SetDamage(damage);
        }
    }
}
