using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The floating message over the map; it shows one line at a time.
/// </summary>
public class SoaringText : MonoBehaviour
{
    public static SoaringText instance { get; private set; }

    public string Message { get; private set; }

    private const float showTime = 2f;

    /// <summary>
    /// Raised when the message goes away.
    /// </summary>
    public event Action hideMessage;

    void Awake()
    {
        instance = this;
    }

    public void Init(string _message)
    {
        Message = _message;
        Debug.Log("soaring text: " + _message);
        StopAllCoroutines();
        StartCoroutine(HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(showTime);
        Message = null;
        if (hideMessage != null)
            hideMessage();
    }

    /// <summary>
    /// The "level required" message for _level.
    /// </summary>
    public void Init(int _level, float _scale = 1f)
    {
        Init(string.Format(Language.Get("level_required"), _level));
    }
}
