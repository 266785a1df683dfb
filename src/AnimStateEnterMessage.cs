/*
 * Raises EnterMessage each time the Animator enters the state holding this behaviour.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimStateEnterMessage : StateMachineBehaviour
{
    public UnityEvent EnterMessage;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EnterMessage.Invoke();
    }
}
