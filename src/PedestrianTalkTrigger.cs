using UnityEngine;

/// <summary>
/// On a pedestrian: the player inside its trigger is offered the HUD's talk button.
/// </summary>
public class PedestrianTalkTrigger : MonoBehaviour
{
    public float talkDisabledSeconds = 10f;
    private float talkAllowedFrom;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<GoToTown.PersonController>() && Time.time >= talkAllowedFrom)
        {
            GoToTown.ManagerOperations.instance.HUD.EnableStartTalkBtn(true, gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<GoToTown.PersonController>())
        {
            GoToTown.ManagerOperations.instance.HUD.EnableStartTalkBtn(false);
        }
    }

    /// <summary>
    /// Stops the pedestrian and opens the conversation with the player.
    /// </summary>
    public void StopPedestrian()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body)
        {
            body.velocity = Vector3.zero;
        }
        GoToTown.ManagerOperations operations = GoToTown.ManagerOperations.instance;
        operations.HUD.StartConversationWithPedestarian(gameObject, operations.player.gameObject);
    }

    /// <summary>
    /// Hides the talk button; entering the trigger does not show it again for talkDisabledSeconds.
    /// </summary>
    public void DisableTalkForAWhile()
    {
        talkAllowedFrom = Time.time + talkDisabledSeconds;
        GoToTown.ManagerOperations.instance.HUD.EnableStartTalkBtn(false);
    }
}
