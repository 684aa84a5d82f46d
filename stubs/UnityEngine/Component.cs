// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the engine is not rebuilt
// here): the parts of a GameObject; the engine calls their lifecycle methods by name.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, enabledCalled, started;

        internal virtual bool isEnabled { get { return true; } }

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }   // Unity 4's shortcut
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        internal override bool isEnabled { get { return enabledValue; } }

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (value) Engine.WakeComponent(this);
                else Engine.DisableComponent(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object waitFor;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        /// <summary>
        /// Here a load always finishes after two frames; in Unity it takes as long as the scene
        /// takes to load.
        /// </summary>
        internal int framesLeft = 2;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
