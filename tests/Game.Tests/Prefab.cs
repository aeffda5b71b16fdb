using System;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A view or popup made as its prefab holds it, for the tests that drive a screen's own code.</summary>
    public static class Prefab
    {
        /// <summary>
        /// Gives each serialized object field still empty (and each empty slot of an object array)
        /// a child object of its own under the holder: a bare object, or one with the field's
        /// component.
        /// </summary>
        public static T Fill<T>(T holder) where T : Component
        {
            for (Type t = holder.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                    if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) continue;
                    Array slots = field.FieldType.IsArray ? (Array)field.GetValue(holder) : null;
                    if (field.FieldType.IsArray && slots == null) continue;
                    for (int i = 0; i < (slots == null ? 1 : slots.Length); i++)
                    {
                        if ((slots == null ? field.GetValue(holder) : slots.GetValue(i)) != null) continue;
                        GameObject child = new GameObject(field.Name + (slots == null ? "" : i.ToString()));
                        child.transform.SetParent(holder.transform);
                        object value = type == typeof(GameObject) ? child : child.AddComponent(type);
                        if (slots == null) field.SetValue(holder, value); else slots.SetValue(value, i);
                    }
                }
            }
            return holder;
        }

        /// <summary>A new object with the given components and the component T, its fields filled.</summary>
        public static T Make<T>(string name, params Type[] with) where T : Component
        {
            GameObject prefab = new GameObject(name);
            foreach (Type type in with) prefab.AddComponent(type);
            return Fill(prefab.AddComponent<T>());
        }
    }
}
