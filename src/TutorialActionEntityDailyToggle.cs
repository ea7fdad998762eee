using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionEntityDailyToggle : TutorialAction {
    public const string Name = "Behaviour/EntityDaily_Toggle";

    public bool IsHidden;
    
    protected override void Begin()
    {
        foreach (EntityBase target in Owner.Targets)
        {
            EntityDaily daily = target as EntityDaily;
            if (daily == null)
                continue;
            // Setting the flag destroys or creates the view immediately.
            daily.IsForcedHidden = IsHidden;
        }
        //если какие-то сущности не оказались на карте - завершение не сработает, но выполнение все равно надо прекратить
        Complete();
    }
}
