/*
 * Tutorial step that force-starts the first target port's ship and completes when the ship
 * returns. Without a port it logs and completes immediately, and End removes the OnShipReturn
 * handler.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Items;
using UnityEngine;

public class TutorialActionStartShip : TutorialAction
{
    public const string Name = "Behaviour/EntityPort/StartShip";

    EntityPort targetPort;

    protected override void Begin()
    {
        targetPort = (EntityPort)Owner.Targets.Find(t => t is EntityPort);

        if (targetPort == null)
        {
            Debug.Log("Port is not found!");
            Complete();
            return;
        }

        targetPort.ForceStart();

        targetPort.OnShipReturn += Complete;
    }

    protected override void End()
    {
        if (targetPort != null)
        {
            targetPort.OnShipReturn -= Complete;
        }
    }
}
