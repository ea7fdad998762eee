namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A collectable whose lives and required item come from its values filter; a tap that no
    /// first handler took collects it.
    /// </summary>
    public class EntityAntique : EntityCollectable
    {
        protected override void Init()
        {
            base.Init();
            GetData<ComponentMapObjectData>().OnSelectSecond += _b => Collect();
        }
    }
}
