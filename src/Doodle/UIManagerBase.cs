using UnityEngine;
using System.Collections.Generic;

namespace Doodle
{
    /// <summary>
    /// Shows, hides and destroys the windows. It sits on the UI root (the object with UIRoot, or
    /// one of its own when the scene has none), and windows loaded from prefabs are placed under it.
    /// </summary>
    public class UIManagerBase : MonoBehaviour
    {
        private static UIManagerBase instance;

        public static UIManagerBase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<UIManagerBase>();
                    if (instance == null)
                    {
                        UIRoot root = FindObjectOfType<UIRoot>();
                        GameObject go = root != null ? root.gameObject : new GameObject("UIManagerBase");
                        instance = go.AddComponent<UIManagerBase>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Every window this manager has shown, by key.
        /// </summary>
        private Dictionary<int, UIWindowBase> allWindows = new Dictionary<int, UIWindowBase>();

        /// <summary>
        /// The showing windows, oldest first.
        /// </summary>
        private List<UIWindowBase> showingWindows = new List<UIWindowBase>();

        /// <summary>
        /// The windows the last HideAllShowingWindow hid, which GoPreWindow shows again.
        /// </summary>
        private List<UIWindowBase> preWindows = new List<UIWindowBase>();

        /// <summary>
        /// With singleInstance the window already made from this path is shown again while it
        /// exists; otherwise the prefab is loaded and a new window made under the UI root (a copy
        /// that is not single is destroyed when hidden). id is the key it is kept under, -1 for
        /// the window's own Key().
        /// </summary>
        public static UIWindowBase StaticShow(string path, int id, bool singleInstance, bool addBgCollider)
        {
            UIWindowBase window = singleInstance ? UIWindowBase.GetTempWindow(path) : null;
            if (window == null)
            {
                GameObject go = Object.Instantiate(Resources.Load(path)) as GameObject;
                go.transform.parent = Instance.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                window = go.GetComponent<UIWindowBase>();
                if (singleInstance)
                {
                    UIWindowBase.AddTempWindow(path, window);
                }
                else
                {
                    window.IsClonedCopy = true;
                }
                if (addBgCollider)
                {
                    Instance.AddColliderBg(window);
                }
            }
            Instance.allWindows[id == -1 ? window.Key() : id] = window;
            Instance.Show(window, null);
            return window;
        }

        /// <summary>
        /// A screen-sized widget behind the window's own, so taps do not reach what is under it.
        /// </summary>
        private void AddColliderBg(UIWindowBase window)
        {
            GameObject bg = new GameObject("ColliderBg");
            bg.transform.parent = window.transform;
            bg.transform.localPosition = Vector3.zero;
            bg.transform.localScale = Vector3.one;
            UIWidget widget = bg.AddComponent<UIWidget>();
            widget.depth = window.MinDepth - 1;
            widget.width = Screen.width * 2;
            widget.height = Screen.height * 2;
            bg.AddComponent<BoxCollider>().size = new Vector3(widget.width, widget.height, 0);
            window.OnAddColliderBg(bg);
        }

        public void ShowWindow(int id, WindowCoreData data)
        {
            UIWindowBase window;
            if (allWindows.TryGetValue(id, out window) && window != null)
            {
                Show(window, data);
            }
        }

        private void Show(UIWindowBase window, WindowCoreData data)
        {
            // Off the list first, so a HideOtherWindow window does not hide itself.
            showingWindows.Remove(window);
            window.InternalShow(this, false, data);
            showingWindows.Add(window);
        }

        /// <summary>
        /// Takes the window off the showing list and deactivates it.
        /// </summary>
        public void HideWindow(int id, UIWindowBase window)
        {
            showingWindows.Remove(window);
            NGUITools.SetActive(window.gameObject, false);
        }

        /// <summary>
        /// Forgets the window (it is about to be destroyed).
        /// </summary>
        public void RemoveWindow(int id, UIWindowBase window)
        {
            showingWindows.Remove(window);
            preWindows.Remove(window);
            UIWindowBase known;
            if (allWindows.TryGetValue(id, out known) && known == window)
            {
                allWindows.Remove(id);
            }
        }

        /// <summary>
        /// Hides the newest showing window and shows again the ones hidden for it.
        /// </summary>
        public void GoPreWindow()
        {
            if (showingWindows.Count > 0)
            {
                showingWindows[showingWindows.Count - 1].HideDirectly();
            }
            List<UIWindowBase> windows = new List<UIWindowBase>(preWindows);
            preWindows.Clear();
            foreach (UIWindowBase window in windows)
            {
                if (window != null)
                {
                    window.InternalShow(this, true, null);
                    showingWindows.Add(window);
                }
            }
        }

        public void HideAllShowingWindow()
        {
            preWindows.Clear();
            foreach (UIWindowBase window in showingWindows.ToArray())
            {
                if (window != null)
                {
                    preWindows.Add(window);
                    window.HideDirectly();
                }
            }
            showingWindows.Clear();
        }

        public void DestroyAllShowingWindow()
        {
            foreach (UIWindowBase window in showingWindows.ToArray())
            {
                if (window != null)
                {
                    RemoveWindow(window.Key(), window);
                    window.OnDestroyWindow();
                }
            }
            showingWindows.Clear();
        }
    }
}
