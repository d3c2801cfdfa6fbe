using UnityEngine;

/// <summary>
/// The player's dance, kept as the Animator bool "isDancing".
/// </summary>
public class PlayerTapDance : MonoBehaviour
{
    public void ResetDance()
    {
        GetComponent<Animator>().SetBool("isDancing", false);
    }
}
