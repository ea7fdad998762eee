/*
 * Publishes six database assets assigned in the inspector as static properties, copying them in
 * Awake. ExecuteInEditMode makes this also happen in the editor. The static values stay null until
 * an instance has awakened, and the instance that awakened last sets them.
 */
using Mimenia.SDK;
using UnityEngine;

[ExecuteInEditMode]
public class DataManager : MonoBehaviour
{
    [SerializeField]
    UnitDatabase _units = null;
    [SerializeField]
    ItemDatabase _items = null;
    [SerializeField]
    EntityDatabase _entities = null;
    [SerializeField]
    TaskDatabase _tasks = null;
    [SerializeField]
    QuestDatabase _quests = null;
    [SerializeField]
    PlayerExperience _levelData = null;

	void Awake ()
	{
		units = _units;
		items = _items;
        entities = _entities;
        quests = _quests;
        levelData = _levelData;
        tasks = _tasks;
	}

    public static UnitDatabase units { get; private set; }

    public static ItemDatabase items { get; private set; }

    public static EntityDatabase entities { get; private set; }

    public static TaskDatabase tasks { get; private set; }

    public static QuestDatabase quests { get; private set; }

    public static PlayerExperience levelData { get; private set; }
}
