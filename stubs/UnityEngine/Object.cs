// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Transform,
// RectTransform, Behaviour and MonoBehaviour. Plain: just what the game's scripts call, with the
// engine's messages (Awake, OnEnable, Start, Update, OnDisable) sent the way the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component component ? component.gameObject.name : objectName; }
            set
            {
                if (this is Component component)
                {
                    component.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        /// <summary>
        /// Compares references only, so a destroyed object is not equal to null through Equals
        /// here, unlike Unity, whose Equals treats a destroyed object as null just as == does.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Gives the bare name here, where Unity adds the type in parentheses after it.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Clone(original, null, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.Clone(original, parent, null);
        }

        /// <summary>
        /// Accepts only a GameObject: a Component passed here throws InvalidCastException, unlike
        /// Unity, which removes just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.DestroyTree((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj is Component component ? component.gameObject : (GameObject)obj;
            // Marks the root of the object's hierarchy, whereas Unity applies DontDestroyOnLoad
            // only to root objects and warns when given a child.
            gameObject.transform.root.gameObject.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;
        internal bool prefab;
        Transform ownTransform;

        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            this.components.Add(ownTransform);
            prefab = Engine.BuildingPrefab;
            if (!prefab)
            {
                Engine.roots.Add(this);
            }
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsPrefab
        {
            get { return transform.root.gameObject.prefab; }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            if (value)
            {
                active = true;
                Engine.Awaken(this);
            }
            else
            {
                Engine.DeactivateTree(this);
                active = false;
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            if (!Engine.loading && !IsPrefab && activeInHierarchy)
            {
                Engine.Awaken(this);
            }
            return component;
        }

        /// <summary>
        /// Any string works as a tag here and one that no object uses gives an empty array, while
        /// Unity throws for a tag that is not defined in its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects().Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }

        /// <summary>
        /// By name, an active object first; for the example, an inactive one is found too. A name with
        /// '/' is a path, as in the engine: each part names a child of the part before it.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            List<GameObject> found = Engine.AllObjects().Where(o => OnPath(o.transform, path, path.Length - 1)).ToList();
            return found.FirstOrDefault(o => o.activeInHierarchy) ?? found.FirstOrDefault();
        }

        static bool OnPath(Transform transform, string[] path, int index)
        {
            return transform != null && transform.gameObject.name == path[index] && (index == 0 || OnPath(transform.parent, path, index - 1));
        }

        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToList())
            {
                Engine.Call(component, methodName);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>A plain stand-in: the parent's world position plus the local one.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>Parents neither rotate nor scale their children here.</summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        internal Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? Engine.roots.IndexOf(gameObject) : parentTransform.children.IndexOf(this);
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!gameObject.prefab)
            {
                Engine.roots.Add(gameObject);
            }
            position = world;
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>The size the example gives the element; rect is centred on the position.</summary>
        public Vector2 sizeDelta;
        public Vector2 offsetMax;

        /// <summary>
        /// Reads and writes the local x and y here, with no anchors or pivot involved, unlike
        /// Unity, which measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (value && this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                {
                    behaviour.enableSent = true;
                    Engine.Call(this, "OnEnable");
                }
                else if (!value)
                {
                    Engine.Deactivate(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>The method is found by name, private ones too.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        /// <summary>Stops the coroutines that were started under this name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in Engine.coroutines.Where(c => c.owner == this && c.name == methodName).ToList())
            {
                Engine.coroutines.Remove(coroutine);
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Engine.scaledTime + time });
        }
    }
}
