// Small working replacement for R2API, the modding library: clones prefabs, keeps what a mod registers
using System;
using System.Collections.Generic;
using System.Reflection;
using RoR2;
using RoR2.Skills;
using UnityEngine;

namespace R2API
{
    public static class PrefabAPI
    {
        // An independent copy of the prefab under the new name
        public static GameObject InstantiateClone(GameObject g, string nameToSet)
        {
            GameObject clone = UnityEngine.Object.Instantiate(g);
            clone.name = nameToSet;
            return clone;
        }
    }

    public static class SurvivorAPI
    {
        // The survivors that the character select shows
        public static List<SurvivorDef> survivorDefs = new List<SurvivorDef>();

        public static void AddSurvivor(SurvivorDef survivor)
        {
            survivorDefs.Add(survivor);
        }
    }

    public static class LoadoutAPI
    {
        public static List<SkillDef> skillDefs = new List<SkillDef>();

        public static void AddSkillDef(SkillDef s)
        {
            skillDefs.Add(s);
        }
    }

    public static class SkillAPI
    {
        public static List<SkillFamily> skillFamilies = new List<SkillFamily>();

        public static void AddSkillFamily(SkillFamily skillFamily)
        {
            skillFamilies.Add(skillFamily);
        }
    }
}

namespace R2API.Utils
{
    public static class Reflection
    {
        // Sets a field by name, private ones included
        public static void SetFieldValue(object instance, string fieldName, object value)
        {
            instance.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(instance, value);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        /// <summary>
        /// Ignores the names, which R2API reads to load those submodules.
        /// </summary>
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }
}
