/*
 * A plain entity that adds nothing to EntityBase.
 */
using Mimenia.SDK.Entities;

public class EntityDefault : EntityBase
{
}
