// Plain stand-in for the Unity engine: game objects with components, prefabs loaded by path, no scene or renderer
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using R2API.Utils;
using RoR2;
using RoR2.Skills;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Takes a component off its GameObject
        public static void DestroyImmediate(Object obj)
        {
            // A GameObject passed here stays as it is, unlike Unity, which destroys it.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        // Copies a GameObject with a copy of each component; references between its components point at the copies,
        // and as in Unity, a NonSerialized field starts afresh
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)". Only
            // public fields that hold a single component of the original are pointed at the
            // copies, while Unity remaps references in every serialized field, including private
            // fields marked SerializeField and arrays.
            GameObject copy = (GameObject)original.MemberwiseClone();
            copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            foreach (Component component in copy.components)
            {
                component.gameObject = copy;
                object fresh = Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    int index = original.components.IndexOf(field.GetValue(component) as Component);
                    if (field.IsNotSerialized)
                    {
                        field.SetValue(component, field.GetValue(fresh));
                    }
                    else if (index >= 0)
                    {
                        field.SetValue(component, copy.components[index]);
                    }
                }
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => GetComponent<Transform>();

        // As in Unity, the component's Awake runs when it is added
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // No hierarchy: an object is its own child
        public T GetComponentInChildren<T>()
        {
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponents<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }

    // A position and a forward direction
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 forward = new Vector3(0f, 0f, 1f);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    // Blank: there is no art
    public class Sprite : Object
    {
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        // The same object for the same path; the game's prefabs are blank placeholders
        public static T Load<T>(string path) where T : Object
        {
            // Every path yields an object here, unlike Unity, where Resources.Load gives null when
            // there is no asset at the path.
            if (!loaded.ContainsKey(path))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                loaded[path] = path.IndexOf("CharacterBodies", StringComparison.OrdinalIgnoreCase) >= 0 ? Body(name) : new GameObject(name);
            }
            return loaded[path] as T;
        }

        // A survivor's body: four skills of one variant each, with a blank icon, and a "Weapon" state machine
        static GameObject Body(string name)
        {
            GameObject body = new GameObject(name);
            body.AddComponent<CharacterBody>();
            body.AddComponent<ModelLocator>().modelBaseTransform = body.transform;
            SkillLocator locator = body.AddComponent<SkillLocator>();
            GenericSkill[] skills = new GenericSkill[4];
            for (int i = 0; i < skills.Length; i++)
            {
                SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
                skillDef.icon = new Sprite();
                SkillFamily family = ScriptableObject.CreateInstance<SkillFamily>();
                family.variants = new[] { new SkillFamily.Variant { skillDef = skillDef } };
                skills[i] = body.AddComponent<GenericSkill>();
                Reflection.SetFieldValue(skills[i], "_skillFamily", family);
            }
            Reflection.SetFieldValue(locator, "allSkills", skills);
            locator.primary = skills[0];
            locator.secondary = skills[1];
            locator.utility = skills[2];
            locator.special = skills[3];
            body.AddComponent<EntityStateMachine>().customName = "Weapon";
            return body;
        }
    }
}
