/*
 * Scene component that holds a UnitPath and a list of default standing positions, and draws the
 * path when selected in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UnitPathMono : MonoBehaviour
{
    public UnitPath Path = new UnitPath();

    public List<UnitPathPosition> DefaultPositions = new List<UnitPathPosition>();
    protected void OnDrawGizmosSelected()
    {
        Path.DrawGizmos();
    }
}
