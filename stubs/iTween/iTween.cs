// Stand-in for the iTween library: MoveTo along a path or to a point over time, driven by the engine's frames.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear
    }

    private readonly List<Vector3> m_Points = new List<Vector3>();
    private float m_Time;
    private float m_Delay;
    private float m_Elapsed;
    private string m_OnComplete;
    private GameObject m_OnCompleteTarget;
    private object m_OnCompleteParams;

    /// <summary>Pairs of name and value into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>
    /// Moves target along "path" (Transform[] or Vector3[]) or to "position" (Vector3 or Transform) in "time" seconds
    /// (or at "speed" units a second) after "delay", at constant speed, then sends "oncomplete" to "oncompletetarget"
    /// (target by default) with "oncompleteparams".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        Vector3 start = target.transform.position;
        tween.m_Points.Add(start);
        if (args["path"] is Transform[] nodes)
        {
            foreach (Transform t in nodes) tween.m_Points.Add(t.position);
        }
        else if (args["path"] is Vector3[] points) tween.m_Points.AddRange(points);
        else if (args["position"] is Transform t) tween.m_Points.Add(t.position);
        else tween.m_Points.Add((Vector3)args["position"]);
        if (tween.m_Points.Count > 1 && tween.m_Points[1] == start) tween.m_Points.RemoveAt(0);
        float length = tween.Length();
        tween.m_Time = args.ContainsKey("speed") ? length / ToFloat(args["speed"]) : args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
        tween.m_Delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
        tween.m_OnComplete = args["oncomplete"] as string;
        tween.m_OnCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.m_OnCompleteParams = args["oncompleteparams"];
    }

    /// <summary>Stops every tween on target where it is.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    private static float ToFloat(object value)
    {
        return System.Convert.ToSingle(value);
    }

    private float Length()
    {
        float length = 0f;
        for (int i = 1; i < m_Points.Count; i++) length += Vector3.Distance(m_Points[i - 1], m_Points[i]);
        return length;
    }

    private Vector3 PointAt(float distance)
    {
        for (int i = 1; i < m_Points.Count; i++)
        {
            float segment = Vector3.Distance(m_Points[i - 1], m_Points[i]);
            if (distance <= segment && segment > 0f) return Vector3.Lerp(m_Points[i - 1], m_Points[i], distance / segment);
            distance -= segment;
        }
        return m_Points[m_Points.Count - 1];
    }

    private void Update()
    {
        m_Elapsed += Time.deltaTime;
        if (m_Elapsed < m_Delay) return;
        float t = m_Time > 0f ? (m_Elapsed - m_Delay) / m_Time : 1f;
        transform.position = PointAt(Mathf.Clamp01(t) * Length());
        if (t < 1f) return;
        Destroy(this);
        if (string.IsNullOrEmpty(m_OnComplete)) return;
        object[] args = m_OnCompleteParams == null ? new object[0] : new[] { m_OnCompleteParams };
        foreach (Component c in m_OnCompleteTarget.GetComponents<MonoBehaviour>()) Engine.SendMessage(c, m_OnComplete, args);
    }
}
