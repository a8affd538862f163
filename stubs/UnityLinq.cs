// Stand-in for Unity.Linq (LINQ to GameObject): a small working replacement with the one call that
// SortMultiLayerCommand makes.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Every GameObject in the hierarchy below origin, depth first; origin itself is not included.
        /// </summary>
        public static IEnumerable<GameObject> Descendants(this GameObject origin)
        {
            for (int i = 0; i < origin.transform.childCount; i++)
            {
                var child = origin.transform.GetChild(i).gameObject;
                yield return child;
                foreach (var descendant in child.Descendants())
                {
                    yield return descendant;
                }
            }
        }
    }
}
