namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A building site: Entity is what it builds, taken from DatabaseEntry when the site is made.
    /// </summary>
    public class EntityBuilder : EntityBase
    {
        public static EntityData DatabaseEntry { get; set; }

        public EntityData Entity { get; private set; }

        /// <summary>
        /// True for a site that exists, as for engine objects.
        /// </summary>
        public static implicit operator bool(EntityBuilder _builder)
        {
            return _builder != null;
        }

        protected override void Init()
        {
            base.Init();
            if (Entity == null)
                Entity = DatabaseEntry;
        }

        public override JsonObject Serialize()
        {
            var data = base.Serialize();
            data.Add("b", Entity.id);
            return data;
        }

        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            Entity = EntityDatabase.instance[_data.Get("b", 0)];
        }
    }
}
