/*
 * Adds experience helpers to Player. They read PlayerExperience.instance.levels, where entry level
 * - 1 holds the experience needed at that level; the current level's amount is 0 when no entry
 * exists.
 */
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK
{
    public static class _PlayerExperience
    {
        public static int ExpNeedToLevel(this Player _player)
        {
            if (!PlayerExperience.instance.levels.IsInRange(_player.level - 1))
                return 0;
            return PlayerExperience.instance.levels[_player.level - 1].experience - _player.Items.Experience.Count;
        }

        public static int ExpNeedToLevel(this Player _player, int _level)
        {
            if (_player.level >= _level)
                return 0;

            int needed = 0;
            // For level 2 and target 4, entries 1 and 2 are summed; current experience is then
            // subtracted and the result floored at 0.
            for (int i = _player.level - 1; i < _level - 1; i++)
            {
                if (PlayerExperience.instance.levels.IsInRange(i))
                    needed += PlayerExperience.instance.levels[i].experience;
            }

            return Mathf.Max(needed - _player.Items.Experience.Count, 0);
        }

        public static void LevelUp(this Player _player)
        {
            // Adds exactly the experience missing for the current level.
            _player.Items.AddItem(_player.Items.Experience.id, _player.ExpNeedToLevel(), null,
                StatisticTag.EXPERIENCE, ProcessMethod.NoCheck, DisplayType.Normal);
        }

        public static int LevelQuater(this Player _player)
        {
            // Splits the level's requirement into quarters: a requirement of 400 gives 100, so 250
            // experience gives 2; results are clamped to 0..3.
            int quads = PlayerExperience.instance.levels[_player.level - 1].experience >> 2;
            quads = _player.Items.Experience.Count / quads;
            if (quads <= 0)
                return 0;
            if (quads >= 3)
                return 3;
            return quads;
        }
    }
}
