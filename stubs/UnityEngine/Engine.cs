// Stand-in for the Unity engine: the scene, the frame loop, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's entries: Frame runs one frame of 1/60 s, Clear empties the scene.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float due; public int steppedFrame; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        const float frameTime = 1f / 60;
        static float fixedTimeLeft;

        public static void Frame()
        {
            Time.frameCount++;
            // Here each frame advances Time by exactly 1/60 s times timeScale. In Unity, the step
            // follows the real time the frame took.
            Time.frameDelta = frameTime * Time.timeScale;
            Time.time += Time.frameDelta;
            RunStarts();
            if (Time.timeScale > 0)
            {
                fixedTimeLeft += Time.frameDelta;
                while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-6f)
                {
                    fixedTimeLeft -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    CallAll("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Time.inFixedStep = false;
                }
            }
            CallAll("Update");
            foreach (var run in routines.ToList())
            {
                if (run.steppedFrame != Time.frameCount && Time.time >= run.due && routines.Contains(run)) Resume(run);
            }
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            CallAll("LateUpdate");
            Gizmos.drawn.Clear();
            // Here OnDrawGizmos runs every frame. Unity calls it only while the editor draws
            // gizmos, never in a built player.
            CallAll("OnDrawGizmos", () => Gizmos.matrix = Matrix4x4.identity);
            foreach (var obj in pendingDestroy.ToList()) DestroyNow(obj);
            pendingDestroy.Clear();
        }

        /// <summary>Destroys every object of the scene, with their OnDisable and OnDestroy.</summary>
        public static void Clear()
        {
            foreach (var g in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            fixedTimeLeft = 0;
        }

        static void RunStarts()
        {
            List<MonoBehaviour> due;
            while ((due = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in due)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
        }

        static void CallAll(string method, Action before = null)
        {
            foreach (var b in Behaviours())
            {
                if (!b.started || !b.enabled || !b.gameObject.activeInHierarchy || FindMethod(b.GetType(), method, 0) == null) continue;
                if (before != null) before();
                Call(b, method);
            }
        }

        /// <summary>Sends a message to every script of the object; an exception is logged and play goes on, as in Unity.</summary>
        internal static void Send(GameObject g, string method, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, method, arg);
        }

        internal static void Call(Component c, string method, params object[] args)
        {
            var m = FindMethod(c.GetType(), method, args.Length);
            if (m == null || c.destroyed) return;
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        // Private methods of base classes count too, as Unity's messages do.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            return methods[key] = found;
        }

        internal static void Resume(Routine run)
        {
            run.steppedFrame = Time.frameCount;
            bool more;
            try
            {
                more = run.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            // Here only WaitForSeconds delays a coroutine. Any other yielded value, a nested
            // coroutine included, resumes it on the next frame. Unity instead waits for a nested
            // coroutine to finish, and resumes after WaitForEndOfFrame or WaitForFixedUpdate at
            // those points.
            var wait = more ? run.body.Current as WaitForSeconds : null;
            run.due = wait != null ? Time.time + wait.seconds : 0;
            if (!more) routines.Remove(run);
        }

        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            if (!wasActive && g.activeInHierarchy) Activate(g);
            else if (wasActive && !g.activeInHierarchy) Deactivate(g);
        }

        internal static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToList())
            {
                if (g.activeInHierarchy) Awaken(c);
            }
            foreach (var child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        /// <summary>OnDisable for each enabled script; its coroutines stop.</summary>
        static void Deactivate(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (b.enabled && b.awoken) Call(b, "OnDisable");
                routines.RemoveAll(r => r.owner == b);
            }
            foreach (var child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var g = obj as GameObject;
            if (g != null)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyNow(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                objects.Remove(g);
                g.destroyed = true;
                return;
            }
            var component = (Component)obj;
            var b = component as Behaviour;
            if (b != null && b.enabled && b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
            if (component.awoken) Call(component, "OnDestroy");
            routines.RemoveAll(r => r.owner == component);
            invokes.RemoveAll(i => i.owner == component);
            if (!(component is Transform)) component.gameObject.components.Remove(component);
            component.destroyed = true;
        }
    }
}
