/*
 * Tutorial step that finishes when the port reward is taken. Begin picks the first EntityPort
 * among the targets. It completes at once if there is none, if some request is still open, or if
 * the reward is already collected; otherwise it waits for OnRewardTaken, which End unsubscribes.
 */
using UnityEngine;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Tutorial;

public class TutorialActionPortCollect : TutorialAction
{
    public const string Name = "Behaviour/EntityPort/PortCollect";

    EntityPort target;

    protected override void Begin()
    {
        target = (EntityPort)Owner.Targets.Find(t => t is EntityPort);

        if (target == null)
        {
            Debug.LogError("No ports found");
            Complete();
            return;
        }

        if (!target.IsAllCompleted() || target.IsCollected)
        {
            Complete();
            return;
        }

        target.OnRewardTaken += Complete;
    }

    protected override void End()
    {
        if (target != null)
        {
            target.OnRewardTaken -= Complete;
            target = null;
        }
    }
}
