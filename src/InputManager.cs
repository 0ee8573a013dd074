using UnityEngine;
using System.Collections.Generic;
using President.Models;
using President.Grid;
using President.Tutorial;

namespace President
{
    /// <summary>
    /// Turns mouse buttons into Touch objects so touch-driven code can run in the editor, and
    /// raises OnBack from the Escape key.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate, so OnBack() can be called without a null check.
        /// </summary>
        public System.Action OnBack = () => { };

        private Touch m_lastTouch;
        private Touch m_secondaryTouch;

        private static InputManager instance = null;
        public static InputManager Instance
        {
            get
            {
                // Outside play mode no instance is created, so callers get null.
                if (Application.isPlaying == false)
                {
                    return null;
                }
                if (instance == null)
                {
                    // Created on first access and kept across scene loads.
                    GameObject go = new GameObject("InputManager");
                    instance = go.AddComponent<InputManager>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
        public static bool hasInstance { get { return instance != null; } }

        public static int touchCount { get { return Input.touchCount; } }
        /// <summary>
        /// Real touches are copied; injected ones follow as the same instances.
        /// </summary>
        public static Touch[] touches { get { return Instance.GetTouches(); } }

        private HashSet<Touch> m_injectedTouches = new HashSet<Touch>();
        private int m_fingerId = 1;
        /// <summary>
        /// Keep the returned Touch, because passing it to RejectTouch is the only way to remove it.
        /// </summary>
        public Touch InjectTouch(Vector2 pos)
        {
            var touch = new Touch();
            // Mouse, secondary and injected touches share one counter, so each new touch gets a
            // fresh fingerId.
            touch.fingerId = m_fingerId++;
            touch.phase = TouchPhase.Began;
            touch.position = pos;
            touch.deltaTime = 0;
            touch.lastTime = Time.time;
            m_injectedTouches.Add(touch);
            return touch;
        }
        public void RejectTouch(Touch touch)
        {
            m_injectedTouches.Remove(touch);
        }
        public Touch[] GetTouches()
        {
            var touches = new List<Touch>();
            foreach (var touch in Input.touches)
            {
                touches.Add(new Touch(touch));
            }
            #if UNITY_EDITOR
            // Only the editor: a device's touch also presses the mouse Unity simulates from it.
            if (m_lastTouch != null)
            {
                touches.Add(m_lastTouch);
            }
            if (m_secondaryTouch != null)
            {
                touches.Add(m_secondaryTouch);
            }
            #endif
            touches.AddRange(m_injectedTouches);
            return touches.ToArray();
        }
        private void UpdateSecondaryTouch()
        {
            bool secondaryExists = (m_secondaryTouch != null);
            // Fire2 adds a second touch fixed at screen centre. It stays in Began while held,
            // reports Ended for one frame after release, then is cleared.
            if (secondaryExists == false && Input.GetButton("Fire2"))
            {
                m_secondaryTouch = new Touch();
                m_secondaryTouch.fingerId = m_fingerId++;
                m_secondaryTouch.phase = TouchPhase.Began;
                m_secondaryTouch.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                m_secondaryTouch.deltaTime = 0;
                m_secondaryTouch.lastTime = Time.time;
            }
            else if (secondaryExists == true && Input.GetButton("Fire2") == false)
            {
                if (m_secondaryTouch.phase == TouchPhase.Ended)
                {
                    m_secondaryTouch = null;
                }
                else
                {
                    m_secondaryTouch.phase = TouchPhase.Ended;
                }
            }
        }

        private void UpdateInjectedTouches()
        {
            foreach (Touch touch in m_injectedTouches)
            {
                touch.deltaTime = Time.time - touch.lastTime;
                touch.lastTime = Time.time;
            }
        }
        void Update()
        {
            // Injected touches only get their timing refreshed; position and phase stay as the
            // caller set them.
            UpdateInjectedTouches();
            UpdateSecondaryTouch();
            bool exists = (m_lastTouch != null);
            // Mouse press cycle: Began on the first frame, Moved on every held frame, Ended for
            // exactly one frame after release, then null.
            if (exists == false && Input.GetMouseButton(0))
            {
                m_lastTouch = new Touch();
                m_lastTouch.fingerId = m_fingerId++;
                m_lastTouch.phase = TouchPhase.Began;
                m_lastTouch.position = Input.mousePosition;
                m_lastTouch.deltaTime = 0;
                m_lastTouch.lastTime = Time.time;
            }
            else if (exists == true && Input.GetMouseButton(0))
            {
                m_lastTouch.phase = TouchPhase.Moved;
                m_lastTouch.deltaPosition = (Vector2)Input.mousePosition - m_lastTouch.position;
                m_lastTouch.position = Input.mousePosition;
                m_lastTouch.deltaTime = Time.time - m_lastTouch.lastTime;
                m_lastTouch.lastTime = Time.time;
            }
            else if (exists == true && Input.GetMouseButton(0) == false)
            {
                if (m_lastTouch.phase == TouchPhase.Ended)
                {
                    m_lastTouch = null;
                }
                else
                {
                    m_lastTouch.phase = TouchPhase.Ended;
                    m_lastTouch.deltaPosition = (Vector2)Input.mousePosition - m_lastTouch.position;
                    m_lastTouch.deltaTime = Time.time - m_lastTouch.lastTime;
                    m_lastTouch.position = Input.mousePosition;
                }
            }

            // Back fires only when the BACK feature is on, a non-pseudo session exists and no
            // tutorial is processing.
            if (Input.GetKeyDown(KeyCode.Escape) && GridFacade.Instance.features[FeatureType.BACK])
            {
                var session = Session.current;
                if (session != null && session.isPseudo == false)
                {
                    if (TutorialController.Instance.processing == false)
                    {
                        OnBack();
                    }
                }
            }
        }
    }
}
