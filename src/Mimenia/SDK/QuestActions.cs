namespace Mimenia.SDK
{
    public static class QuestActions
    {
        /// <summary>
        /// Set while a quest's cutscene plays.
        /// </summary>
        public static bool CutsceneActive;

        public static bool IsCutsceneActive()
        {
            return CutsceneActive;
        }
    }
}
