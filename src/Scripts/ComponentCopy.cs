using UnityEngine;
using System;
using System.Reflection;

public static class ComponentCopy
{
	// adds a component of original's type to destination and copies original's public settings onto it: its public fields,
	// and the public properties its own type adds to Component (not name/tag, which belong to the object)
	public static T CopyComponent<T>(this T original, GameObject destination) where T : Component
	{
		Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			field.SetValue(copy, field.GetValue(original));
		}
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			if (property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0 && property.DeclaringType.IsSubclassOf(typeof(Component)))
			{
				property.SetValue(copy, property.GetValue(original));
			}
		}
		return (T)copy;
	}
}
