// Stand-in of the Unity engine (not the engine itself): objects, their components and hierarchy,
// Instantiate and Destroy, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and tests false, as in the engine.
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }
        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }
        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here, and a component passed in fails the cast;
            // Unity clones the component's whole object and returns the copy's component.
            return (T)(Object)GameObject.Clone((GameObject)(Object)original);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            ((GameObject)(Object)clone).transform.position = position;
            ((GameObject)(Object)clone).transform.rotation = rotation;
            return clone;
        }
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go)
            {
                // The object goes at once, and a component argument does nothing; Unity destroys
                // at the end of the frame and can remove a single component.
                go.DestroyNow();
            }
        }
        /// <summary>
        /// Here the argument must be a GameObject, and the root of its hierarchy is marked kept;
        /// Unity also accepts a component, and for an object that is not a root it only warns.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        // asset: a prefab template, never live; kept: survives scene loads.
        internal bool asset, kept;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity's constructor adds a plain
            // Transform.
            transform = AddComponent<RectTransform>();
            all.Add(this);
        }

        internal bool isLive
        {
            get { return !destroyed && !transform.root.gameObject.asset; }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                MonoBehaviour.all.Add(b);
            }
        }

        // Finds a live scene object by name; prefab templates are never found.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in all)
            {
                if (go.name == name && go.isLive)
                {
                    return go;
                }
            }
            return null;
        }

        internal void DestroyNow()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            transform.SetParent(null, false);
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
                MonoBehaviour.all.Remove(c as MonoBehaviour);
            }
            all.Remove(this);
        }

        // Copies the whole hierarchy; fields that pointed inside the original point at the copies.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (Object copy in map.Values)
            {
                (copy as Component)?.Remap(map);
            }
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            map[original] = go;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    Component copy = c.Copy();
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }

        internal void Remap(Dictionary<Object, Object> map)
        {
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(fields))
                {
                    object value = f.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(this, mapped);
                    }
                    else if (value is Object[] array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (!ReferenceEquals(array[i], null) && map.TryGetValue(array[i], out mapped))
                            {
                                copy.SetValue(mapped, i);
                            }
                        }
                        f.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position and local position are separate fields that nothing keeps in step, and
        /// SetParent ignores worldPositionStays; in Unity each follows from the other and from the
        /// parent.
        /// </summary>
        public Vector3 position, localPosition;
        public Quaternion rotation;

        public Transform parent { get; private set; }

        public Transform root
        {
            get { return ReferenceEquals(parent, null) ? this : parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        // Looks among the direct children only.
        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
            {
                if (child.gameObject.name == name)
                {
                    return child;
                }
            }
            return null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
    }
}
