using System;

/// <summary>
/// Marks a public method as a UI event handler bound from the scene.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ComBindAttribute : Attribute
{
}
