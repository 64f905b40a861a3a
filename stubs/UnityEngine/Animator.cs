// Stand-in for the Unity engine: Animator playing named states of a RuntimeAnimatorController the host fills, and StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Avatar : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string n;
        public bool IsName(string name) => name == n;
    }

    public class RuntimeAnimatorController : Object
    {
        public string defaultState = "Idle";
        internal Dictionary<string, (float length, bool loop, StateMachineBehaviour[] b)> states = new();
        public RuntimeAnimatorController AddState(string name, float length, bool loop, params StateMachineBehaviour[] behaviours)
        {
            states[name] = (length, loop, behaviours);
            return this;
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController rc;
        public Avatar avatar;
        Dictionary<string, bool> ps = new();
        string cur;
        float t;

        public RuntimeAnimatorController runtimeAnimatorController { get => rc; set { rc = value; cur = null; Init(); } }
        /// <summary>
        /// Only stores the value, because no transition reads parameters here, unlike Unity, where
        /// bool parameters drive the controller's transitions.
        /// </summary>
        public void SetBool(string name, bool value) => ps[name] = value;
        public bool GetBool(string name) => ps.TryGetValue(name, out var v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Init(); return new AnimatorStateInfo { n = cur }; }
        public void Play(string stateName)
        {
            if (Init() && stateName != cur && rc.states.ContainsKey(stateName)) { Fire(false); Go(stateName); }
        }

        // Enters the default state when a controller is set and no state is current yet.
        bool Init() { if (cur == null && rc) Go(rc.defaultState); return rc; }
        void Go(string s) { if (rc.states.ContainsKey(s)) { cur = s; t = 0; Fire(true); } }
        void Fire(bool enter)
        {
            if (cur == null) return;
            var info = new AnimatorStateInfo { n = cur };
            foreach (var b in rc.states[cur].b)
                try { if (enter) b.OnStateEnter(this, info, 0); else b.OnStateExit(this, info, 0); } catch (Exception e) { EngineHost.Log(e); }
        }

        internal void Tick(float dt)
        {
            if (!en || dead || !gameObject.activeInHierarchy || !Init() || cur == null) return;
            var s = rc.states[cur];
            t += dt;
            // A finished non-looping state returns to the default state here, whereas in Unity the
            // state follows the controller's transitions and otherwise holds its last frame.
            if (!s.loop && t >= s.length) { Fire(false); cur = null; Go(rc.defaultState); }
        }
    }
}
