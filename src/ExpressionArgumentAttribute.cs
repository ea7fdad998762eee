using System;

/// <summary>
/// Names an argument that an Expression field's formula may use, with a sample value for the
/// editor.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class ExpressionArgumentAttribute : Attribute
{
    public string Name;
    public double DefaultValue;
    public string Description;

    public ExpressionArgumentAttribute(string _name, double _defaultValue, string _description)
    {
        Name = _name;
        DefaultValue = _defaultValue;
        Description = _description;
    }
}
