/*
 * Job Queue component, short name JOB, marked for per-second updates, whose settings and data
 * types are ComponentJobQueueSettings and ComponentJobQueueData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    [ComponentUpdate(UpdateEvent.PerSecond)]
    public class ComponentJobQueue : ComponentBase<ComponentJobQueueSettings, ComponentJobQueueData>
    {
        public override string NameShort()
        {
            return "JOB";
        }

        public override string NameFull()
        {
            return "Job Queue";
        }
    }
}
