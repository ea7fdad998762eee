/*
 * Creates one material per MaterialType on first request and returns that same instance
 * afterwards, so every user shares it and changes to it reach all of them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shared material of each type.
/// </summary>
public static class Materials
{
    static readonly Dictionary<MaterialType, Material> materials = new Dictionary<MaterialType, Material>();

    public static Material Get(MaterialType _type)
    {
        Material material;
        if (!materials.TryGetValue(_type, out material))
        {
            material = new Material();
            // Each material is named after its type.
            material.name = _type.ToString();
            materials[_type] = material;
        }
        return material;
    }
}
