/*
 * Entity states, from NONE at 0 through IDLE, STATIC and PRODUCE.
 */
namespace Mimenia.SDK.Entities
{
    public enum EntityState
    {
        NONE,
        IDLE,
        STATIC,
        PRODUCE
    }
}
