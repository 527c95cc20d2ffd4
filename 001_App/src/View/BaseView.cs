using System.Collections.Generic;
using UnityEngine;

namespace App.View
{
    public abstract class BaseView : MonoBehaviour, IView
    {
        public abstract void Show();
        public abstract void Hide();

        /// <summary>
        /// Grows the list up to needCount by instantiating under patent; when the list is longer,
        /// only the surplus tail is deactivated, not removed. Entries below needCount are active,
        /// so a list that shrank and grows again shows its earlier entries once more.
        /// </summary>
        public static void CreatePrefabs<T>(List<T> list, T prefab, Transform patent, int needCount) where T : MonoBehaviour
        {
            int diffCount = needCount - list.Count;

            if (diffCount > 0)
            {
                for (int i = 0; i < diffCount; i++)
                {
                    list.Add(Object.Instantiate(prefab, patent));
                }
            }

            if (diffCount < 0)
            {
                for (int i = 0; i < -diffCount; i++)
                {
                    list[list.Count - 1 - i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < needCount; i++)
                list[i].gameObject.SetActive(true);
        }
    }
}
