/*
 * Handles the player's melee attacks from the HUD attack flag. Update allows at most one attack
 * per second, sets the animator's Attack trigger and isMeleeFight bool, and threatens the targeted
 * enemy if it is close. MeleeDamageEnemy casts a short ray forward and damages a pedestrian it
 * hits. Other helpers pick a random attack animation, threaten nearby pedestrians and show a power
 * punch effect for two seconds. targetedObject, lockTarget and clossestEnemyDist are static and
 * reset in Start.
 */
using UnityEngine;
using System.Collections;
public class PlayerFightHandler : MonoBehaviour
{

    private Animator m_Anim;

    [Header("GameObjects")]
    public static GameObject targetedObject;
    public GameObject[] attackEffect;
    public GameObject bloodEffect;
    public GameObject powerPunchEffect;

    //Bools
    [Header("Bool")]
    public bool canAttack = true;
    public static bool lockTarget;

    //INT
    [Header("Int")]
    int meleeDamage = 25;
    public int meleeForce = 200;

    //Floats
    [Header("Float")]
    public static float clossestEnemyDist = 100f;

    /// <summary>
    /// Both start at 0, so the first press attacks right away. After an attack, attackDelay is 1
    /// and time counts up from 0 until it passes 1.
    /// </summary>
    float time;
    float attackDelay;

    bool previousStatus;

    float _AttackMode;

    void Start()
    {
        m_Anim = GetComponent<Animator>();
        canAttack = true;
        lockTarget = false;
        targetedObject = null;
    }

    void Update()
    {
        if (time <= attackDelay)
            time += Time.deltaTime;

        if (HUDMenuEventListner.isAttack)
        {
            // Attack returns early while the status stays true, so holding the button does not
            // start another attack even after the cooldown. The button must be released, which
            // sends Attack(false), before it can attack again.
            if (time > attackDelay)
            {
                canAttack = false;
                Attack(true);
                attackDelay = 1f;
                time = 0f;
                StartCoroutine(CanAttack_Delay(1f));
                GetComponent<PlayerTapDance>().ResetDance();
            }
        }
        else
        {
            // This runs every frame without a press, but the previousStatus check reduces it to
            // one call when the button is released.
            Attack(false);
        }
    }

    void UpdateAnimator(bool attack)
    {
        if (m_Anim == null)
        {
            m_Anim = GetComponent<Animator>();
        }
        if (attack == true)
        {
            m_Anim.SetTrigger("Attack");
        }

    }
    void Attack(bool status)
    {
        // Only changes between pressed and released reach the animator and threaten logic.
        if (previousStatus == status)
        {
            return;
        }
        previousStatus = status;

        if (targetedObject != null && status == true)
        {
            lockTarget = true;
            ThreatenEnemybyMelee();
        }
            ThreatenEnemybyMelee();
        HandleisMeleeFight(status);
        UpdateAnimator(status);
    }
    //Melee Handler
    public void MeleeDamageEnemy(int damage)
    {
        Vector3 forward = this.transform.TransformDirection(Vector3.forward);
        // The ray starts 1.5 units above the feet and reaches 2 units straight ahead.
        Ray _PlayerFrontRay = new Ray(this.transform.position + new Vector3(0, 1.5f, 0), forward);
        RaycastHit _PlayerHit;

        if (Physics.Raycast(_PlayerFrontRay, out _PlayerHit, 2.0f))
        {
            if (_PlayerHit.collider.CompareTag("Pedistrian"))
            {
                // Damage is applied only when the argument is 0, and then the fixed meleeDamage
                // (25) and meleeForce are used instead of the argument.
                if (damage == 0)
                {
                    _PlayerHit.collider.gameObject.GetComponent<HealthEnemy>().ApplyDamage(gameObject, meleeDamage, meleeForce, false);
                }
                InstantiateAttackEffect(_PlayerHit.point);
            }
            else if (_PlayerHit.collider.CompareTag("Vehicle"))
            {
            }
        }
    }

    public void GetRandomAttackType()
    {
        // The integer overload never returns 9, so values run from 0 to 8. Values 0 to 4 (five of
        // nine) add 2, and 5 to 8 add 4. Anything above 8 wraps to 0, so 8 plus 4 gives 12, which
        // becomes 0. AttackMode is always one of 0, 2, 4, 6 or 8.
        int randomValue = Random.Range(0, 9);
        if (randomValue < 5)
        {
            _AttackMode += 2;
        }
        else
        {
            _AttackMode += 4;
        }

        if (_AttackMode > 8)
        {
            _AttackMode = 0;
        }
        m_Anim.SetFloat("AttackMode", _AttackMode);
    }

    public void HandleisMeleeFight(bool val)
    {
        m_Anim.SetBool("isMeleeFight", val);
    }

    public void ThreatenEnemybyMelee()
    {
        if (targetedObject)
        {
            // Only a target within 10 units is threatened.
            if (Vector3.Distance(gameObject.transform.position, targetedObject.transform.position) < 10)
            {
                if (targetedObject.GetComponent<HealthEnemy>())
                    targetedObject.GetComponent<HealthEnemy>().Threatened_Status(true);
            }
        }
    }

    public void ThreatenSurroundingPeople()
    {
        // Looks 30 units around the player, on the Enemy layer only, and skips pedestrians that
        // were already attacked.
        Collider[] _Colliders = Physics.OverlapSphere(transform.position, 30f, LayerMask.GetMask("Enemy"));

        for (int i = 0; i < _Colliders.Length; i++)
        {
            if (_Colliders[i].gameObject.CompareTag("Pedistrian"))
            {
                HealthEnemy _HealthItem = _Colliders[i].gameObject.GetComponent<HealthEnemy>();
                if (_HealthItem.attacked == false)
                {
                    _Colliders[i].gameObject.GetComponent<HealthEnemy>().Threatened_Status(true);
                }
            }
        }
    }

    void InstantiateAttackEffect(Vector3 pos)
    {
        if (attackEffect == null)
        {
            return;
        }
    }

    public void CanAttack()
    {
        canAttack = true;
    }

    /// <summary>
    /// Started with 1 second, this sets canAttack back to true at the same time the Update cooldown
    /// ends.
    /// </summary>
    IEnumerator CanAttack_Delay(float t)
    {
        yield return new WaitForSeconds(t);
        canAttack = true;
    }

    void UpdateTargetDistance()
    {
        // targetedObject must not be null here, because its transform is read without a check.
        clossestEnemyDist = Vector3.Distance(this.transform.position, targetedObject.transform.position);
    }

    public void EnablePowerPunchEffect()
    {
        powerPunchEffect.SetActive(true);
        // The effect hides itself 2 seconds after each call.
        Invoke("DisablePowerPunchEffect",2f);
    }
    public void DisablePowerPunchEffect()
    {
        powerPunchEffect.SetActive(false);
    }
}
