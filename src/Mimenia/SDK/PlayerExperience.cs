/*
 * Level table asset loaded from JSON, with a static level-up event raised by RaiseLevelUp.
 */
using System;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The levels table: levels[n - 1].experience is what level n needs to reach n + 1.
    /// </summary>
    public class PlayerExperience : ScriptableObject
    {
        [Serializable]
        public class Level
        {
            public int experience;
        }

        public Level[] levels = new Level[0];

        public static event Action LevelUpEvent;

        public static PlayerExperience instance
        {
            // The instance is DataManager.levelData, not a table made by Load.
            get { return DataManager.levelData; }
        }

        public static PlayerExperience Load(string _json)
        {
            var table = CreateInstance<PlayerExperience>();
            // The JsonDocument is disposed once Database.Fill has filled the table from it.
            using (var doc = System.Text.Json.JsonDocument.Parse(_json))
                Database.Fill(table, doc.RootElement);
            return table;
        }

        internal static void RaiseLevelUp()
        {
            if (LevelUpEvent != null)
                LevelUpEvent();
        }
    }
}
