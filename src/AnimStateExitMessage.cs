/*
 * Raises ExitMessage each time the Animator leaves the state holding this behaviour.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimStateExitMessage : StateMachineBehaviour
{
    public UnityEvent ExitMessage;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ExitMessage.Invoke();
    }
}
