/*
 * Gives each MonoBehaviour subclass T one shared instance, held in a static field and found or
 * created lazily. GetInstance first adopts an instance already in the scene and destroys the game
 * objects of any extras. It builds a new persistent game object only when none exists.
 * DeleteInstance lets the instance clear itself through a public Clean method if it has one, then
 * destroys its object and every other T it can find. It then empties the field, so the next
 * GetInstance starts the lookup over.
 */
using System;
using UnityEngine;

namespace Common.Util
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_ist;

        public static  T GetInstance()
        {
            // Because T is constrained to MonoBehaviour, this comparison uses Unity's null check,
            // so an instance whose object was destroyed also counts as missing and is looked up
            // again.
            if (s_ist == null)
            {
                System.Type type = typeof(T);
                T[] instances = GameObject.FindObjectsOfType<T>();
                if (instances.Length >= 1)
                {
                    s_ist = instances[0];
                    // For example, with three instances found, the first is kept and the game
                    // objects of the other two are destroyed, together with any other components
                    // on those objects.
                    if (instances.Length > 1)
                    {
                        Debug.LogWarning("There is more than one instance of Singleton of type \"" + type + "\". Keeping the first. Destroying the others.");

                        for (int i = 1; i < instances.Length; i++)
                        {
                            GameObject.DestroyImmediate(instances[i].gameObject);
                        }
                    }
                }
                else
                {
                    GameObject go = new GameObject()
                    {
                        name = "[" + type.ToString() + "]"
                    };

                    s_ist = go.AddComponent<T>();
                    // Only an instance created here is kept across scene loads; an instance
                    // adopted from the scene is not marked this way.
                    GameObject.DontDestroyOnLoad(go);
                }
            }

            return s_ist;
        }

        /// <summary>
        /// 删除实例
        /// </summary>
        public static void DeleteInstance()
        {
            if (s_ist != null)
            {
                //反射调用清除属性函数
                System.Type type = typeof(T);
                System.Reflection.MethodInfo method = type.GetMethod("Clean", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                // A type with no public instance method named Clean skips this step; the method is
                // called with no arguments.
                if (method != null)
                {
                    method.Invoke(s_ist, null);
                }

                //删除游戏物体对象
                if (s_ist.gameObject != null)
                {
                    GameObject.DestroyImmediate(s_ist.gameObject);
                }

                //删除搜索到的所有物体对象
                T[] instances = GameObject.FindObjectsOfType<T>();
                // This search catches copies made after s_ist was set, so none survive to be
                // adopted by a later GetInstance.
                foreach (T instance in instances)
                {
                    GameObject.DestroyImmediate(instance.gameObject);
                }

                //赋空
                s_ist = null;
            }
        }

        /// <summary>
        /// 有没有实例
        /// </summary>
        /// <returns></returns>
        public static bool CheckInstance()
        {
            // Unlike GetInstance, this never creates an instance, and it also reports false once
            // the instance's object has been destroyed.
            return s_ist != null;
        }
    }
}
