// Stand-in for the [Scene] inspector attribute: marks a string field holding a scene name.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class SceneAttribute : Attribute
{
}
