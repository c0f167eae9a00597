/*
 * Plays a sound when an animator state is entered or left, with OSType choosing which. Enter plays
 * EnterSound on entry and Exit plays ExitSound on exit, each through SFXManager at the set volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatorTriggerManager : StateMachineBehaviour
{
    public enum OnStateType
    {
        Enter,
        Exit
    }
    public AudioClip EnterSound;
    public AudioClip ExitSound;

    public OnStateType OSType;

    public float volume = 1;

    private void Start(){}

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A missing clip silences this callback whatever OSType is.
        if (EnterSound != null)
        {
            switch (OSType)
            {
                case OnStateType.Enter:
                    SFXManager.Instance.PlaySound(EnterSound, volume);
                    break;
                case OnStateType.Exit:

                    break;
                default:
                    break;
            }
        }
        else { }

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (ExitSound != null)
        {
            // Only the Exit type sounds here, so a behaviour set to Enter never plays ExitSound.
            switch (OSType)
            {
                case OnStateType.Enter:

                    break;
                case OnStateType.Exit:
                    SFXManager.Instance.PlaySound(ExitSound, volume);
                    break;
                default:
                    break;
            }
        }
        else { }
    }
}
