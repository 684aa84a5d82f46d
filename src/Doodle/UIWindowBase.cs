/*
 * Abstract base for NGUI windows driven by UIManagerBase. The manager calls InternalShow, which
 * hides or destroys the other windows according to windowData.showMode, activates the object and
 * then calls OnShowWindow, or OnReShowWindow when going back. Hiding runs OnPreHideWindow, tells
 * the manager, runs the hide callback, then destroys the window when windowData asks for it or it
 * is a cloned copy; the coroutine version first waits out the delay OnPreHideWindow returns. A
 * static dictionary caches one window per prefab path.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Doodle
{
    public abstract class UIWindowBase : MonoBehaviour
    {
        /// <summary>
        /// Shared by all windows: one entry per prefab path, the last one added wins, emptied in
        /// OnApplicationQuit.
        /// </summary>
        static protected Dictionary<string,UIWindowBase> _dicTempWindow = new Dictionary<string,UIWindowBase>();

        private int minDepth = 1;
        public int MinDepth
        {
            set
            {
                minDepth = value;
            }
            get
            {
                return minDepth;
            }
        }


        public WindowCoreData windowData = new WindowCoreData();

        /// <summary>
        /// When true, hiding destroys the window even if windowData.destroyAfterHide is false.
        /// </summary>
        [HideInInspector]
        public bool IsClonedCopy = false;

        public abstract void OnShowWindow(WindowCoreData data = null);
        public abstract void InternalHide(Action onFinsih = null);
        public virtual void OnReShowWindow(WindowCoreData data = null) {OnShowWindow(data);}
        /// <summary>
        /// Seconds to wait before the hide completes; only HideDirectlyCoroutine waits for it.
        /// </summary>
        public virtual float OnPreHideWindow() {return 0.0f;}

        private System.Action onHideWindowAction;
        /// <summary>
        /// Replaces any earlier action and returns this so calls can be chained.
        /// </summary>
        public UIWindowBase SetOnHideAction(System.Action action)
        {
            onHideWindowAction = action;
            return this;
        }

        public virtual void OnHideWindow() {
            if (onHideWindowAction != null)
            {
                onHideWindowAction();
            }
        }

        private System.Action onDestroyAction;
        /// <summary>
        /// Runs the subclass hook, then the registered destroy action, then destroys the
        /// GameObject.
        /// </summary>
        public virtual void OnDestroyWindow()
        {
            OnBeforeDestroyWindow();

            if (onDestroyAction != null)
            {
                onDestroyAction();
            }
            Destroy(this.gameObject);
        }

        public UIWindowBase SetOnDestroyAction(System.Action action)
        {
            onDestroyAction = action;
            return this;
        }

        protected virtual void OnBeforeDestroyWindow()
        {

        }

        public virtual void OnAddColliderBg(GameObject obj)
        {

        }

        /// <summary>
        /// Builds fresh data instead of using this window's windowData, so the next window hides
        /// all showing ones.
        /// </summary>
        public void GoNextWindow(int id)
        {
            WindowCoreData windowData = new WindowCoreData();
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            UIManagerBase.Instance.ShowWindow(id,windowData);
        }


        public virtual void BackWindow()
        {
            // Without navigation data, HandleKeyUp in this class does nothing, so a bottom window
            // does not go back; with it, the two methods reach the manager without calling each
            // other again.
            if (null == navigationData)
            {
                HandleKeyUp(KeyCode.Escape);
            }
            else
            {
				UIManagerBase.Instance.GoPreWindow();
            }
        }

        private WindowNavigationData navigationData;
        public virtual WindowNavigationData NavigationData
        {
            set
            {
                navigationData = value;
            }
            get {
                return navigationData;
            }
        }

        protected bool isEnable = true;
        public virtual bool Enable
        {
            set
            {
                isEnable = value;
            }
            get {
                return isEnable;
            }
        }
        protected virtual void Awake()
        {
            OnAwakeInit();
        }
        public virtual void HandleKeyUp(KeyCode keyCode)
        {
            if (keyCode == KeyCode.Escape)
            {
                // 如果不是最底层的页面
                if (navigationData != null)
                {
                    this.BackWindow();
                }
            }
        }

        public virtual void InternalShow(UIManagerBase manager, bool isBack, WindowCoreData showData)
        {
            // The mode comes from this window's own windowData, not from showData.
            switch (windowData.showMode)
            {
                case UIWindowShowMode.DestoryOtherWindow:
                    manager.DestroyAllShowingWindow();
                    break;
                case UIWindowShowMode.HideOtherWindow:
                    manager.HideAllShowingWindow();
                    break;
                
            }
            
            NGUITools.SetActive(gameObject, true);
            Enable = true;
            if (isBack)
            {
                OnReShowWindow(showData);
            }
            else
            {
                OnShowWindow(showData);
            }

        }



        /// <summary>
        /// 直接显示，用于加载类窗口
        /// </summary>
        /// <param name="showData"></param>
        public virtual void ShowDirectly(WindowCoreData showData)
        {
            NGUITools.SetActive(gameObject, true);
            Enable = true;
            OnShowWindow(showData);
        }

        /// <summary>
        /// 直接隐藏，用于加载类窗口
        /// </summary>
        public virtual void HideDirectly()
        {
            Enable = false;
            // The returned delay is ignored here; the manager is told at once.
            OnPreHideWindow();
            if(UIManagerBase.Instance!=null)
                UIManagerBase.Instance.HideWindow(Key(), this);
			OnHideWindow();
			// Only windows marked destroyAfterHide are removed from the manager before
			// destruction; cloned copies are destroyed without removal.
			if (windowData.destroyAfterHide)
			{
                if(UIManagerBase.Instance!=null)
                    UIManagerBase.Instance.RemoveWindow(Key(), this);
                OnDestroyWindow();
			}
            else if (IsClonedCopy)
            {
            	OnDestroyWindow();
            }

        }

        /// <summary>
        /// Waits on realtimeSinceStartup, so Time.timeScale does not stretch the delay; onFinsih
        /// runs after the hide callback but before any destruction.
        /// </summary>
        public IEnumerator HideDirectlyCoroutine(Action onFinsih)
        {
            Enable = false;
            float timeDelta = OnPreHideWindow();
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start+timeDelta)
            {
                yield return null;
            }
            if(UIManagerBase.Instance!=null)
                UIManagerBase.Instance.HideWindow(Key(), this);
            OnHideWindow();
            if (onFinsih != null)
            {
                onFinsih();
            }
            if (windowData.destroyAfterHide)
            {
                if(UIManagerBase.Instance!=null)
                    UIManagerBase.Instance.RemoveWindow(Key(), this);
                OnDestroyWindow();
            }
            else if (IsClonedCopy)
            {
                OnDestroyWindow();
            }
        }

        public abstract int Key();
        public abstract void OnAwakeInit();
        public static UIWindowBase ShowStatic(string path, bool singleInstance = true,bool addBgCollider =true, int id = -1)
        {
            return UIManagerBase.StaticShow(path, id, singleInstance,addBgCollider);
        }

        public static UIWindowBase GetTempWindow(string prefabPath)
        {
            if (_dicTempWindow.ContainsKey(prefabPath))
            {
                return _dicTempWindow[prefabPath];
            }
            return null;
        }

        public static void AddTempWindow(string prefabPath, UIWindowBase window)
        {
            // Null windows and paths for which DoodleUtils.isNull is true are ignored; an existing
            // path is overwritten.
            if(null == window || DoodleUtils.isNull(prefabPath))
            {
                return;
            }
            if(_dicTempWindow.ContainsKey(prefabPath))
            {
                _dicTempWindow[prefabPath] = window;
            }
            else
            {
                _dicTempWindow.Add(prefabPath, window);
            }
        }

        void OnApplicationQuit()
        {
            Debug.Log("uiwindowbase OnApplicationQuit");
            // Each window instance runs this, and clearing an already empty dictionary has no
            // effect.
            _dicTempWindow.Clear();
        }
		
    }
}
