using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A kind of entity part, kept once per database; each entity that has it gets a data object
    /// and reads its settings.
    /// </summary>
    public interface iComponent
    {
        string NameFull();

        string NameShort();

        void OnCreate();

        Type SettingsType { get; }

        UpdateEvent Updates { get; }

        iComponentData CreateData();

        ComponentSettingsBase GetDefaults(byte _category);

        void Subscribe(iComponentData _data);

        void Unsubscribe(iComponentData _data);
    }
}
