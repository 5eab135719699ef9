// Stand-in for the engine's player loop: the scene list, scene loading, the frame (Start, Update,
// coroutines, Invoke), Instantiate and Destroy. The engine itself has no such public class; the
// example calls Engine to play the engine's part: register scenes, build prefabs, run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The example runs the player loop through Engine: it registers scenes, and then each RunFrame
    /// advances time by a fixed 1/30 s, loads a requested scene, and sends Start and Update by
    /// reflection before stepping coroutines and due Invokes. Clone and DestroyTree walk whole
    /// object trees. All of this state is static and shared, so Reset clears it for a fresh start.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object waiting;
        internal double resumeAt;
        internal int yieldFrame;
    }

    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        class SceneEntry
        {
            public string name;
            public Action build;
        }

        /// <summary>
        /// Every frame lasts exactly this long, so deltaTime never varies as it does in Unity.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>While set, new GameObjects are prefabs: outside any scene, never run.</summary>
        public static bool BuildingPrefab;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static bool loading;
        internal static double scaledTime;
        internal static double unscaledTime;
        internal static int frameCount;
        internal static Scene activeScene = new Scene { name = "", buildIndex = -1 };
        static List<SceneEntry> scenes = new List<SceneEntry>();
        static string pendingScene;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Scenes are registered in build order, each with the code that builds it.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new SceneEntry { name = name, build = build });
        }

        /// <summary>Scene roots first, then the persistent ones, which are drawn over them.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return roots.Where(r => !r.persistent).Concat(roots.Where(r => r.persistent)).ToList(); }
        }

        /// <summary>Forgets every object, scene, coroutine and setting, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                Object.Destroy(root);
            }
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            pendingScene = null;
            activeScene = new Scene { name = "", buildIndex = -1 };
            scaledTime = 0;
            unscaledTime = 0;
            frameCount = 0;
            Time.timeScale = 1f;
            Input.EndFrame();
            SceneManager.ClearListeners();
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.Any(s => s.name == name))
            {
                // An unknown name throws here, whereas Unity logs an error and loads nothing.
                throw new ArgumentException("Scene '" + name + "' is not in the build list.");
            }
            pendingScene = name;
        }

        internal static int BuildIndex(string name)
        {
            return scenes.FindIndex(s => s.name == name);
        }

        /// <summary>One frame: a pending scene load, Start, Update, then the coroutines and Invokes due.</summary>
        public static void RunFrame()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            unscaledTime += Time.unscaledDeltaTime;
            scaledTime += Time.deltaTime;

            if (pendingScene != null)
            {
                LoadPending();
            }

            List<MonoBehaviour> behaviours = ActiveBehaviours().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }

            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && Due(coroutine))
                {
                    Step(coroutine);
                }
            }
            foreach (PendingInvoke invoke in invokes.Where(i => i.due <= scaledTime + 1e-6).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner)
                {
                    Call(invoke.owner, invoke.method);
                }
            }
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.Where(r => !r.persistent).ToList())
            {
                Object.Destroy(root);
            }
            activeScene = new Scene { name = name, buildIndex = BuildIndex(name) };
            List<GameObject> before = roots.ToList();
            loading = true;
            try
            {
                scenes[activeScene.buildIndex].build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in roots.Except(before).ToList())
            {
                Awaken(root);
            }
            SceneManager.RaiseLoaded(activeScene);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Roots)
            {
                Collect(root, all);
            }
            return all;
        }

        static void Collect(GameObject gameObject, List<GameObject> all)
        {
            all.Add(gameObject);
            foreach (Transform child in gameObject.transform)
            {
                Collect(child.gameObject, all);
            }
        }

        static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            return AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());
        }

        /// <summary>Awake, then OnEnable, for each behaviour of the active objects in the tree.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (loading || gameObject.IsPrefab || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                if (behaviour && behaviour.enabled && !behaviour.enableSent && gameObject.activeInHierarchy)
                {
                    behaviour.enableSent = true;
                    Call(behaviour, "OnEnable");
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Deactivate(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Call(behaviour, "OnDisable");
            }
        }

        /// <summary>OnDisable for the tree's behaviours; their coroutines stop.</summary>
        internal static void DeactivateTree(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToList())
            {
                Deactivate(component);
            }
            coroutines.RemoveAll(c => c.owner.gameObject == gameObject);
            foreach (Transform child in gameObject.transform)
            {
                DeactivateTree(child.gameObject);
            }
        }

        internal static void DestroyTree(GameObject gameObject)
        {
            if (!gameObject)
            {
                return;
            }
            DeactivateTree(gameObject);
            gameObject.transform.Detach();
            MarkDestroyed(gameObject);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform)
            {
                MarkDestroyed(child.gameObject);
            }
            // No OnDestroy message is sent here, though Unity would send one to the destroyed
            // behaviours.
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            coroutines.RemoveAll(c => c.owner.gameObject == gameObject);
            invokes.RemoveAll(i => i.owner.gameObject == gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Sends an engine message: calls the method by name when the component has it.</summary>
        internal static void Call(Component component, string name)
        {
            MethodInfo method = FindMethod(component.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // The script's own exception is rethrown and ends the frame, whereas Unity logs an
                // exception from a message and goes on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Runs at once up to the first yield.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static bool Due(Coroutine coroutine)
        {
            switch (coroutine.waiting)
            {
                case WaitForSeconds _:
                    return scaledTime >= coroutine.resumeAt - 1e-6;
                case WaitForSecondsRealtime _:
                    return unscaledTime >= coroutine.resumeAt - 1e-6;
                case WaitUntil until:
                    return until.predicate();
                default:
                    // Any other yielded value, including null or a Coroutine, resumes on the next
                    // frame; Unity instead waits for a yielded Coroutine to finish.
                    return frameCount > coroutine.yieldFrame;
            }
        }

        static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.waiting = coroutine.routine.Current;
            coroutine.yieldFrame = frameCount;
            if (coroutine.waiting is WaitForSeconds seconds)
            {
                coroutine.resumeAt = scaledTime + seconds.seconds;
            }
            else if (coroutine.waiting is WaitForSecondsRealtime realtime)
            {
                coroutine.resumeAt = unscaledTime + realtime.seconds;
            }
        }

        /// <summary>
        /// Copies the object with its children and components; references into the copied tree
        /// point at the copies. An active copy is awoken at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Action<Transform> place)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<object> copies = new List<object>();
            CloneTree(original, map, copies);
            foreach (object copy in copies)
            {
                RemapFields(copy, map);
            }
            GameObject result = (GameObject)map[original];
            result.prefab = false;
            result.persistent = false;
            typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(result.transform, null);
            roots.Add(result);
            if (parent != null)
            {
                result.transform.SetParent(parent);
                result.transform.localPosition = original.transform.localPosition;
            }
            place?.Invoke(result.transform);
            Awaken(result);
            return result;
        }

        static void CloneTree(GameObject original, Dictionary<object, object> map, List<object> copies)
        {
            GameObject copy = (GameObject)ShallowCopy(original);
            map[original] = copy;
            copies.Add(copy);
            foreach (Component component in original.components)
            {
                Component componentCopy = (Component)ShallowCopy(component);
                if (componentCopy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.started = false;
                    behaviour.enableSent = false;
                }
                map[component] = componentCopy;
                copies.Add(componentCopy);
            }
            foreach (Transform child in original.transform)
            {
                CloneTree(child.gameObject, map, copies);
            }
        }

        static object ShallowCopy(object value)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        }

        static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    object remapped = Remap(value, map);
                    if (!ReferenceEquals(value, remapped))
                    {
                        field.SetValue(target, remapped);
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value is UnityEventBase || value.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                object copy = ShallowCopy(value);
                map[value] = copy;
                RemapFields(copy, map);
                return copy;
            }
            if (value is Delegate call && call.Target != null)
            {
                object target = Remap(call.Target, map);
                return ReferenceEquals(target, call.Target) ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method);
            }
            return value;
        }
    }
}
