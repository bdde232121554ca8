/*
 * Adds GameObject lookups by name. The component lookup searches the object and all its
 * descendants, including inactive ones, while the child lookup checks only direct children; both
 * return null when nothing matches.
 */
using System.Linq;
using UnityEngine;
using JetBrains.Annotations;

public static class ExtensionMethods
{
    [CanBeNull]
    public static T GetChildComponentByName<T>(this GameObject gameObject, string componentName) where T : Component
    {
        return gameObject.GetComponentsInChildren<T>(true)
            .FirstOrDefault(component => component.gameObject.name == componentName);
    }
    
    [CanBeNull]
    public static GameObject GetChildByName(this GameObject gameObject, string childName)
    {
        return gameObject.transform.Cast<Transform>()
            .Where(child => child.name == childName)
            .Select(child => child.gameObject).FirstOrDefault();
    }


}
