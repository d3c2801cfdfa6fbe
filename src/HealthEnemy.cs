using UnityEngine;

/// <summary>
/// A pedestrian's health. It is down (Animator bool "isDead") once health reaches 0.
/// </summary>
public class HealthEnemy : MonoBehaviour
{
    public int health = 100;
    public bool attacked;
    public bool isThreatened;

    /// <summary>
    /// Lowers health (not below 0), marks the pedestrian attacked and pushes its body horizontally
    /// away from the attacker with the given force. The last argument is not used.
    /// </summary>
    public void ApplyDamage(GameObject attacker, int damage, int force, bool unused)
    {
        health -= damage;
        if (health < 0)
        {
            health = 0;
        }
        attacked = true;

        Rigidbody body = GetComponent<Rigidbody>();
        if (body)
        {
            Vector3 away = transform.position - attacker.transform.position;
            away.y = 0;
            body.AddForce(away.normalized * force);
        }

        if (health == 0 && GetComponent<Animator>())
        {
            GetComponent<Animator>().SetBool("isDead", true);
        }
    }

    public void Threatened_Status(bool status)
    {
        isThreatened = status;
        if (GetComponent<Animator>())
        {
            GetComponent<Animator>().SetBool("isThreatened", status);
        }
    }
}
