// Stand-in for the Unity player loop: the host surface (LoadScene, Frame, Reset) that example/ and
// tests drive in place of the engine, plus Time, coroutines and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loaded;

        internal static void Register(Component component) => components.Add(component);

        /// <summary>Wakes every component added so far, in the order they were added.</summary>
        public static void LoadScene()
        {
            loaded = true;
            foreach (var component in components.ToList())
                Wake(component);
        }

        internal static void Wake(Component component)
        {
            // Awake runs here for any MonoBehaviour, whether its GameObject is active or not;
            // Unity holds Awake back until an inactive GameObject is first activated.
            if (component is MonoBehaviour)
                Call(component, "Awake");
        }

        /// <summary>Runs one frame: Start once, Update, then coroutines; destroys at the end.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in behaviours)
                if (b.started && IsLive(b))
                    Call(b, "Update");
            // A coroutine ends here once its owner is disabled, as well as when the owner is
            // destroyed or inactive; Unity keeps running the coroutines of a disabled
            // MonoBehaviour.
            foreach (var routine in coroutines.ToList())
                if (routine.owner != null && !IsLive(routine.owner))
                    routine.done = true;
                else if (routine.lastStep != Time.frameCount && routine.IsDue())
                    routine.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var obj in destroyQueue.ToList())
                DestroyNow(obj);
            destroyQueue.Clear();
        }

        /// <summary>Forgets every object, coroutine, preference and remote value (tests).</summary>
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            loaded = false;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            PlayerPrefs.values = null;
            Input.fingerDown = false;
            FirebaseHelper.Reset();
        }

        static bool IsLive(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        internal static Coroutine Run(IEnumerator routine, MonoBehaviour owner)
        {
            var coroutine = new Coroutine { routine = routine, owner = owner };
            coroutine.Step();
            if (!coroutine.done)
                coroutines.Add(coroutine);
            return coroutine;
        }

        static void DestroyNow(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (var child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                objects.Remove(go);
                foreach (var component in go.components)
                {
                    component.destroyed = true;
                    components.Remove(component);
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                components.Remove(component);
            }
        }

        static void Call(Component component, string method)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try { m.Invoke(component, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static int frameCount;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int lastStep = -1;
        float waitUntil;
        Coroutine waitFor;

        internal bool IsDue() => Time.time >= waitUntil && (waitFor == null || waitFor.done);

        internal void Step()
        {
            lastStep = Time.frameCount;
            waitFor = null;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            if (routine.Current is WaitForSeconds wait)
                waitUntil = Time.time + wait.seconds;
            else if (routine.Current is Coroutine other)
                waitFor = other;
            else if (routine.Current is IEnumerator nested)
                waitFor = Engine.Run(nested, owner);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
