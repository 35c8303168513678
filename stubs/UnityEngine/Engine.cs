// Stand-in for the game engine, not the engine itself: only the members that src/ and player/ call.
// It keeps the scene's objects, calls Awake, Start and Update by name, resumes coroutines and
// invokes on game time and loads scenes that the player builds in code. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public class Object {
        public string name;
    }

    public class GameObject : Object {
        public GameObject parent;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, GameObject parent = null) {
            this.name = name;
            this.parent = parent;
            Engine.objects.Add(this);
        }
        public static GameObject Find(string name) {
            return Engine.objects.Find(o => o.name == name);
        }
        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }
        // The object's own components, then those of everything under it.
        public T[] GetComponentsInChildren<T>() {
            return components.OfType<T>().Concat(Engine.objects.Where(o => o.parent == this).SelectMany(o => o.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;
        internal readonly List<Routine> routines = new List<Routine>();

        internal class Routine {
            public IEnumerator steps;
            public float resumeAt;
            public bool invoke;
        }

        // Runs to the first yield at once.
        public void StartCoroutine(IEnumerator routine) {
            Resume(new Routine { steps = routine });
        }
        // Invokes are not coroutines: they stay.
        public void StopAllCoroutines() {
            routines.RemoveAll(r => !r.invoke);
        }
        public void Invoke(string methodName, float time) {
            Resume(new Routine { steps = CallLater(methodName, time), invoke = true });
        }
        IEnumerator CallLater(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }
        internal void Call(string methodName) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(this, null);
        }
        internal void Resume(Routine routine) {
            routines.Remove(routine);
            if (!routine.steps.MoveNext()) return;
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
            routines.Add(routine);
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class Texture : Object {}

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so max is never returned here, unlike Unity's float Range,
        /// whose max is inclusive.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public enum KeyCode { Return, KeypadEnter }

    public static class Input {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) {
            return keysDown.Contains(key);
        }
        // The player's keyboard: the key is down until the end of the next frame.
        public static void Press(KeyCode key) {
            keysDown.Add(key);
        }
        internal static void EndFrame() {
            keysDown.Clear();
        }
    }

    public static class Application {
        public static bool quitRequested { get; private set; }

        public static void Quit() {
            quitRequested = true;
        }
    }

    // The frame loop, which the player drives.
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static Action sceneToLoad;

        public static void Frame(float deltaTime) {
            if (sceneToLoad != null) {
                objects.Clear();
                EventSystem.current = new EventSystem();
                Action build = sceneToLoad;
                sceneToLoad = null;
                build();
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            // Awake runs only at the next frame for behaviours added since the last one, unlike
            // Unity, which calls it inside AddComponent for an active object.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken)) {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started)) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                behaviour.Call("Update");
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                foreach (MonoBehaviour.Routine routine in behaviour.routines.ToList()) {
                    if (routine.resumeAt <= Time.time && behaviour.routines.Contains(routine)) behaviour.Resume(routine);
                }
            }
            Input.EndFrame();
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // The scenes by build index, each built in code by the player.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        // Drops the whole scene, with its coroutines and invokes, at the start of the next frame
        // and builds the scene anew.
        public static void LoadScene(int sceneBuildIndex) {
            Engine.sceneToLoad = scenes[sceneBuildIndex];
        }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem {
        public static EventSystem current = new EventSystem();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected, object pointer) {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }

    public class RawImage : Component {
        public Texture texture;
    }

    public class InputField : Component {
        string value = "";

        public readonly SubmitEvent onEndEdit = new SubmitEvent();
        public bool isFocused { get; private set; }
        public string text {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public class SubmitEvent {
            readonly List<Action<string>> listeners = new List<Action<string>>();

            public void AddListener(Action<string> listener) {
                listeners.Add(listener);
            }
            public void Invoke(string text) {
                foreach (Action<string> listener in listeners.ToList()) listener(text);
            }
        }

        public void Select() {
            EventSystem.current.SetSelectedGameObject(gameObject, null);
        }
        public void ActivateInputField() {
            // Focus is set at once in this stub, while Unity's InputField takes focus only on its
            // next update.
            isFocused = true;
        }
        // The edit ends: the field loses the keyboard and tells its listeners.
        public void DeactivateInputField() {
            isFocused = false;
            onEndEdit.Invoke(text);
        }
    }
}
