/*
 * Loads assets by a file-style path through Resources.Load. When nothing is found, it logs an
 * error naming the path as given and returns the missing result.
 */
using UnityEngine;

namespace RPGBase
{
    public static class ResLoader
    {
        // "…/Resources/Panels/X.prefab" 与 "Resources/Panels/X.prefab" 都转成 Resources.Load 的 "Panels/X"
        static string ToResName(string path)
        {
            string name = path.Replace('\\', '/');
            int idx = name.LastIndexOf("Resources/");
            if (idx >= 0)
                name = name.Substring(idx + "Resources/".Length);

            int dot = name.LastIndexOf('.');
            // The dot is cut only when it comes after the last slash, so a dot in a folder name,
            // as in a.b/X, is kept.
            if (dot > name.LastIndexOf('/'))
                name = name.Substring(0, dot);

            return name;
        }

        public static T Load<T>(string path) where T : Object
        {
            T res = Resources.Load<T>(ToResName(path));
            if (!res)
                Debug.LogError("资源不存在: " + path);
            return res;
        }
    }
}
