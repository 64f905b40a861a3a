// Stand-in for the Unity engine: Transform hierarchy (world values composed through the parents) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 lp, ls = Vector3.one;
        [SerializeField] internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> ch = new();

        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            p?.ch.Remove(this);
            p = parent;
            p?.ch.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; ls = p is null ? sc : Div(sc, p.lossyScale); }
            if (was != gameObject.activeInHierarchy) EngineHost.Changed(gameObject);
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => p is null ? lp : p.position + p.rotation * Vector3.Scale(p.lossyScale, lp);
            set => lp = p is null ? value : Div(Quaternion.Inverse(p.rotation) * (value - p.position), p.lossyScale);
        }
        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public void LookAt(Vector3 worldPosition) { var d = worldPosition - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d); }

        public int childCount => ch.Count;
        public Transform GetChild(int index) => ch[index];
        /// <summary>
        /// Walks a copy of the children taken at the call; Unity's enumerator reads the live child
        /// list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => ch.ToArray().GetEnumerator();

        static Vector3 Div(Vector3 a, Vector3 b) => new(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Takes the place of the plain Transform o in the hierarchy (used when a RectTransform is added).
        internal void Take(Transform o)
        {
            lp = o.lp; lr = o.lr; ls = o.ls; p = o.p; ch = o.ch;
            foreach (var k in ch) k.p = this;
            if (p is not null) p.ch[p.ch.IndexOf(o)] = this;
            o.dead = true;
        }
    }

    // Screen rect: centred on the parent's centre + anchoredPosition, sized sizeDelta; the canvas (or a root) covers the screen.
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Used as the full size; in Unity sizeDelta is the size only when the anchors meet at one
        /// point, and anchors, pivot and scale are not modelled here.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get => new(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        internal (Vector2 c, Vector2 s) Rect() => p is RectTransform r && !gameObject.GetComponent<Canvas>()
            ? (r.Rect().c + anchoredPosition, sizeDelta) : (new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Screen.width, Screen.height));
        internal bool Contains(Vector2 v) { var (c, s) = Rect(); return Mathf.Abs(v.x - c.x) <= s.x / 2 && Mathf.Abs(v.y - c.y) <= s.y / 2; }
    }
}
