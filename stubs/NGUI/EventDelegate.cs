// Stand-in for NGUI's EventDelegate: a callback in a tweener's onFinished list.
using System;
using System.Collections.Generic;

public class EventDelegate
{
    private readonly Action m_Call;

    public EventDelegate(Action call)
    {
        m_Call = call;
    }

    public void Execute()
    {
        m_Call();
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}
