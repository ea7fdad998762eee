// Stand-in for the audio package's AudioObject: a playing sound; never made here.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    public float pitch { get; set; } = 1f;
}
