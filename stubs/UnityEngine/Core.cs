// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines). Not the engine: a plain player loop driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this class has no == overload, so a destroyed object here never compares equal
    /// to null, while in Unity it does.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T FindObjectOfType<T>()
        {
            foreach (GameObject gameObject in EngineHost.objects.ToList())
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                T found = gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Unlike Unity, this stub casts original to GameObject, so passing a component throws
        /// instead of cloning its object, and rotation is ignored.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = ((GameObject)original).CloneInto(copies);
            copy.name += "(Clone)";
            foreach (Component component in copies.Values.OfType<Component>())
                component.RemapReferences(copies);
            copy.transform.position = position;
            if (copy.activeInHierarchy)
                foreach (MonoBehaviour behaviour in copy.LiveBehaviours())
                    behaviour.Activated();
            return copy;
        }

        public static void Destroy(Object obj)
        {
            EngineHost.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Unity gives the name followed by the type in parentheses; this stub gives the name
        /// alone.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal string scene;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            scene = EngineHost.buildingScene;
            transform = AddComponent<Transform>();
            EngineHost.objects.Add(this);
        }

        /// <summary>
        /// Unlike Unity, which runs Awake and OnEnable at once when a component is added to an
        /// active object, this stub only attaches it.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            if (!value)
                foreach (MonoBehaviour behaviour in LiveBehaviours())
                    behaviour.Deactivated();
            active = value;
            if (value)
                foreach (MonoBehaviour behaviour in LiveBehaviours())
                    behaviour.Activated();
        }

        /// <summary>
        /// An undefined tag just gives false here, unlike Unity, which throws.
        /// </summary>
        public bool CompareTag(string otherTag)
        {
            return tag == otherTag;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        internal List<MonoBehaviour> LiveBehaviours()
        {
            return GetComponentsInChildren<MonoBehaviour>().ToList();
        }

        /// <summary>Delivers a message to every MonoBehaviour of an active object, as collisions are.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }

        internal GameObject CloneInto(Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(name);
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.tag = tag;
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = component.CloneFor(copy);
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.CloneInto(copies).transform.SetParentRaw(copy.transform);
            return copy;
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (MonoBehaviour behaviour in LiveBehaviours())
                behaviour.Deactivated();
            foreach (Transform child in transform.children.ToList())
                child.gameObject.DestroyNow();
            destroyed = true;
            transform.SetParentRaw(null);
            EngineHost.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string otherTag) { return gameObject.CompareTag(otherTag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal Component CloneFor(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            clone.OnCloned();
            return clone;
        }

        internal virtual void OnCloned()
        {
        }

        internal void RemapReferences(Dictionary<object, object> copies)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.FieldType.IsValueType ? null : field.GetValue(this);
                    if (value != null && copies.TryGetValue(value, out object copy))
                        field.SetValue(this, copy);
                }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: setting it calls neither OnEnable nor OnDisable, unlike
        /// Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 eulerAngles;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Unlike Unity, this adds only the parent's position and ignores the parent's rotation and
        /// scale.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return eulerAngles; }
            set { eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }

        /// <summary>Setting the parent keeps the world position, as the engine does.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                SetParentRaw(value);
                position = world;
            }
        }

        internal void SetParentRaw(Transform newParent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetChildCount() { return children.Count; }

        /// <summary>
        /// Adds Euler angles directly, while Unity composes rotations as quaternions in local
        /// space; the two agree only when every turn is about the same single axis.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localEulerAngles = eulerAngles + eulers;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public class MonoBehaviour : Behaviour
    {
        class PendingInvoke
        {
            public string method;
            public float time;
            public float repeatRate;
        }

        internal bool awoken, started;
        List<Coroutine> coroutines = new List<Coroutine>();
        List<PendingInvoke> invokes = new List<PendingInvoke>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override void OnCloned()
        {
            awoken = started = false;
            coroutines = new List<Coroutine>();
            invokes = new List<PendingInvoke>();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[(type, name)] = method;
            }
            return method;
        }

        internal object Call(string name, object argument = null)
        {
            MethodInfo method = FindMethod(GetType(), name);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal void Activated()
        {
            if (!awoken)
            {
                if (EngineHost.buildingScene == null)
                    Wake();
            }
            else if (enabled)
                Call("OnEnable");
        }

        internal void Deactivated()
        {
            coroutines.Clear();
            if (awoken && enabled)
                Call("OnDisable");
        }

        internal void Wake()
        {
            awoken = true;
            Call("Awake");
            if (enabled)
                Call("OnEnable");
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new PendingInvoke { method = methodName, time = Time.time + time, repeatRate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new PendingInvoke { method = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        internal void RunInvokes()
        {
            foreach (PendingInvoke pending in invokes.ToList())
            {
                if (!invokes.Contains(pending) || pending.time > Time.time)
                    continue;
                if (pending.repeatRate < 0f)
                    invokes.Remove(pending);
                else
                    pending.time += pending.repeatRate;
                Call(pending.method);
            }
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Call(methodName));
        }

        /// <summary>Runs the routine to its first yield at once; an inactive object starts none.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
                return null;
            Coroutine coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.resumeFrame = EngineHost.frame + 1;
            // Only WaitForSeconds delays past the next frame here. WaitForFixedUpdate or a yielded
            // Coroutine resumes on the next frame, unlike Unity, which waits for the physics step
            // or for the nested coroutine to finish.
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeTime = wait == null ? 0f : Time.time + wait.seconds;
        }

        internal void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && EngineHost.frame >= coroutine.resumeFrame && Time.time >= coroutine.resumeTime)
                    Step(coroutine);
        }

        public static void print(object message)
        {
            EngineHost.Log("print " + message);
        }
    }
}
