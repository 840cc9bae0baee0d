using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Utils
{
	public class Copy
	{
		public static T CopyComponent<T>(T original, GameObject destination) where T : Component
		{
			System.Type type = original.GetType();
			// Reuses a component already on the destination, otherwise adds one.
			var copy = destination.GetComponent(type) as T;
			if (!copy)
			{
				copy = destination.AddComponent(type) as T;
			}
			FieldInfo[] fields = GetAllFields(type).ToArray();
			foreach (FieldInfo field in fields)
			{
				// Static fields are skipped as they are shared, not per instance.
				if (field.IsStatic == false)
				{
					field.SetValue(copy, field.GetValue(original));
				}
			}
			PropertyInfo[] pinfos = type.GetProperties();
			foreach (var pinfo in pinfos)
			{
				// The name property is skipped so the destination object keeps its own name.
				if (pinfo.CanWrite && pinfo.Name != "name")
				{
					pinfo.SetValue(copy, pinfo.GetValue(original, null), null);
				}
			}
			return copy;
		}

		/// <summary>
		/// DeclaredOnly plus recursion over BaseType collects private fields of base classes, which
		/// GetFields alone would not return. It stops at UnityEngine.Object, whose private fields
		/// hold the engine object's own native handle and id.
		/// </summary>
		public static IEnumerable<FieldInfo> GetAllFields(System.Type t)
		{
			if (t == null || t == typeof(UnityEngine.Object))
				return Enumerable.Empty<FieldInfo>();
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic |
								 BindingFlags.Static | BindingFlags.Instance |
								 BindingFlags.DeclaredOnly;
			return t.GetFields(flags).Concat(GetAllFields(t.BaseType));
		}
	}
}
