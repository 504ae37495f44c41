using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// What the engine's scene loading does for the start: objects, children, the serialized
    /// references a scene file would hold (every null component or object reference gets a fresh
    /// child named after its field; null arrays, lists, strings and serializable classes get
    /// empty values) and the buttons' persistent On Click entries.
    /// </summary>
    public static class Stage
    {
        public static GameObject Object(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Fill(Object(name, parent).AddComponent<T>());
        }

        /// <summary>A prefab: an asset root (no messages, never found) holding the component.</summary>
        public static T Asset<T>(string name) where T : Component
        {
            GameObject go = Object(name);
            EngineLoop.MakeAsset(go);
            return Fill(go.AddComponent<T>());
        }

        /// <summary>count filled elements (components or serializable rows), each on its own child.</summary>
        public static T[] Rows<T>(int count, Transform parent) where T : class, new()
        {
            T[] rows = new T[count];
            for (int i = 0; i < count; i++)
                FillFields(rows[i] = new T(), Object($"{typeof(T).Name} {i}", parent).transform);
            return rows;
        }

        public static T[] Components<T>(int count, Transform parent) where T : Component
        {
            T[] components = new T[count];
            for (int i = 0; i < count; i++)
                components[i] = Add<T>($"{typeof(T).Name} {i}", parent);
            return components;
        }

        /// <summary>Sets a serialized field the way a scene file would, private ones included.</summary>
        public static void Set(object owner, string field, object value)
        {
            owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
        }

        public static T Fill<T>(T component) where T : Component
        {
            FillFields(component, component.transform);
            return component;
        }

        private static void FillFields(object owner, Transform parent)
        {
            for (Type type = owner.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null))
                        continue;
                    object value = field.GetValue(owner);
                    Type fieldType = field.FieldType;
                    if (value is UnityEngine.Object unityObject && unityObject != null)
                        continue;
                    if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                    {
                        Component child = Object(field.Name, parent).AddComponent(fieldType);
                        field.SetValue(owner, child);
                        Fill(child);
                    }
                    else if (fieldType == typeof(GameObject))
                        field.SetValue(owner, Object(field.Name, parent));
                    else if (fieldType == typeof(string) && value == null)
                        field.SetValue(owner, string.Empty);
                    else if (fieldType.IsArray && value == null)
                        field.SetValue(owner, Array.CreateInstance(fieldType.GetElementType(), 0));
                    else if (typeof(IList).IsAssignableFrom(fieldType) && value == null && !fieldType.IsAbstract && !fieldType.IsInterface)
                        field.SetValue(owner, Activator.CreateInstance(fieldType));
                    else if (fieldType.IsClass && fieldType.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType)
                             && fieldType.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(fieldType))
                    {
                        if (value == null)
                            field.SetValue(owner, value = Activator.CreateInstance(fieldType));
                        if (!typeof(IList).IsAssignableFrom(fieldType) && fieldType.Assembly != typeof(object).Assembly)
                            FillFields(value, parent);
                    }
                }
            }
        }

        /// <summary>
        /// A button whose click calls target's method (with the argument, if any), as a scene's
        /// On Click entry would.
        /// </summary>
        public static Button Button(GameObject go, Component target, string method, UnityEngine.Object argument = null)
        {
            Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            Binding binding = go.AddComponent<Binding>();
            binding.target = target;
            binding.method = method;
            binding.argument = argument;
            return button;
        }

        public static Button Button(string name, Transform parent, Component target, string method, UnityEngine.Object argument = null)
        {
            return Button(Object(name, parent), target, method, argument);
        }

        /// <summary>An input field whose end of edit calls target's method with the text.</summary>
        public static void EndEdit(InputField field, Component target, string method)
        {
            Binding binding = field.gameObject.AddComponent<Binding>();
            binding.target = target;
            binding.method = method;
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }
    }

    /// <summary>
    /// A persistent event entry (target, method, argument) kept on the object itself, so cloning
    /// the object remaps it to the clone like any serialized reference.
    /// </summary>
    public class Binding : MonoBehaviour
    {
        public Component target;
        public string method;
        public UnityEngine.Object argument;

        private void Awake()
        {
            MethodInfo call = target.GetType().GetMethod(method);
            Button button = GetComponent<Button>();
            InputField field = GetComponent<InputField>();
            if (button != null)
                button.onClick.AddListener(() => call.Invoke(target, argument == null ? null : new object[] { argument }));
            else if (field != null)
                field.onEndEdit.AddListener(text => call.Invoke(target, new object[] { text }));
        }
    }
}
