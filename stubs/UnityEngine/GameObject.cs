// Stands in for UnityEngine.GameObject: named object with components, active state, tag, layer and messages.
using System;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        internal bool keepOnLoad;
        internal bool activeFlag = true;
        Transform ownTransform;

        /// <summary>
        /// Any string can be stored here, while Unity throws when it is given a tag that is not
        /// defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.prefabBuilds > 0;
            if (!asset)
            {
                Engine.objects.Add(this);
            }
            ownTransform = (Transform)Add(typeof(Transform));
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && (ownTransform.parentTransform == null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeFlag; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            activeFlag = value;
            Engine.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetFlags(ownTransform, state);
            Engine.Refresh(this);
        }

        static void SetFlags(Transform t, bool state)
        {
            t.gameObject.activeFlag = state;
            foreach (Transform child in t.children)
            {
                SetFlags(child, state);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Exists(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            Component c = Add(type);
            Engine.UpdateState(c);
            return c;
        }

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (!asset)
            {
                Engine.components.Add(c);
            }
            return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                Engine.Call(c, methodName, value);
            }
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            SendMessage(methodName, value);
            foreach (Transform child in ownTransform.children.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, value);
            }
        }

        /// <summary>
        /// The name is compared whole, so a name holding '/' finds no child here, while Unity reads
        /// such a name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
