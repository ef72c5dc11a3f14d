// Stand-in for Unity's UnityEngine (not the engine): only the types and members that the game's scripts, its controller and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destruido;

        public static GameObject Instantiate(GameObject original) => Motor.Instanciar(original);
        /// <summary>
        /// This stub casts the argument to GameObject, so passing a component throws
        /// InvalidCastException. Unity's Destroy also removes components.
        /// </summary>
        public static void Destroy(Object obj) => Motor.destruir.Add((GameObject)obj);
        public static T FindObjectOfType<T>() where T : class => Motor.objetos.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        static bool Nulo(Object o) => ReferenceEquals(o, null) || o.destruido;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Nulo(a) && Nulo(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        internal Object Clonar() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal List<Component> componentes = new List<Component>();
        bool activo = true;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Motor.objetos.Add(this);
            AddComponent(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        public bool activeInHierarchy => activo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activo = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                componentes.Remove(transform);
                transform = t;
            }
            componentes.Add(c);
            Motor.Llamar(c, "Awake");
            return c;
        }

        public T GetComponent<T>() where T : class => componentes.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => componentes.OfType<T>().ToArray();
        /// <summary>
        /// This stub searches inactive children too, whereas Unity's GetComponentInChildren() skips
        /// inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.hijos.Select(h => h.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
        internal virtual string Ver() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool iniciado;
    }

    public class MonoBehaviour : Behaviour
    {
        internal override string Ver() => GetType().Name + string.Concat(GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
            .Where(f => !f.IsDefined(typeof(HideInInspector))).Select(f => (f.Name, valor: f.GetValue(this))).Where(c => c.valor is int or float or int[] or float[])
            .Select(c => $" {c.Name}=" + (c.valor is Array a ? "{" + string.Join(",", a.Cast<object>()) + "}" : c.valor)));
    }

    public class HideInInspector : Attribute { }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = new Vector3(1f, 1f, 1f);
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; internal set; }
        internal List<Transform> hijos = new List<Transform>();

        /// <summary>
        /// Parent scale is ignored here, unlike Unity, where world position includes the parents'
        /// scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.hijos.Remove(this);
            parent = p;
            p?.hijos.Add(this);
            position = pos;
            rotation = rot;
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// This starts at 0 in the stub, while Unity's default is -1.
        /// </summary>
        public static int targetFrameRate;
    }

    public static class Input
    {
        static HashSet<string> mantenidos = new HashSet<string>(), ahora = new HashSet<string>(), antes = new HashSet<string>();
        static Dictionary<string, float> ejes = new Dictionary<string, float>();

        public static void Pulsar(string boton) => mantenidos.Add(boton);
        public static void Soltar(string boton) => mantenidos.Remove(boton);
        public static void PonerEje(string eje, float valor) => ejes[eje] = valor;

        internal static void Avanzar()
        {
            antes = ahora;
            ahora = new HashSet<string>(mantenidos);
        }

        internal static void Reiniciar()
        {
            mantenidos.Clear();
            ejes.Clear();
            Avanzar();
            Avanzar();
        }

        /// <summary>
        /// A button that was never pressed simply reads false, and GetAxis gives 0 for an unknown
        /// axis. Unity throws for names not set up in the input manager. Axis values here are
        /// returned exactly as set, with no smoothing.
        /// </summary>
        public static bool GetButton(string buttonName) => ahora.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => ahora.Contains(buttonName) && !antes.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !ahora.Contains(buttonName) && antes.Contains(buttonName);
        public static float GetAxis(string axisName) => ejes.TryGetValue(axisName, out float v) ? v : 0f;
    }

    public static class Random
    {
        static System.Random generador = new System.Random(0);

        /// <summary>
        /// This uses System.Random, so a seed gives a different sequence than Unity's generator.
        /// </summary>
        public static void InitState(int seed) => generador = new System.Random(seed);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generador.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? generador.Next(minInclusive, maxExclusive) : minInclusive;

        public static Color ColorHSV()
        {
            float h = Range(0f, 6f), s = Range(0f, 1f), v = Range(0f, 1f);
            Func<float, float> canal = n => { float k = (n + h) % 6f; return v - v * s * Mathf.Max(0f, Mathf.Min(Mathf.Min(k, 4f - k), 1f)); };
            return new Color(canal(5f), canal(3f), canal(1f), 1f);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180f, Rad2Deg = 180f / (float)Math.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 Normalize(Vector3 value) => value.magnitude > 1e-5f ? value / value.magnitude : zero;
        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? Normalize(vector) * maxLength : vector;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>
        /// Unlike Unity's SmoothDamp, this one has no maxSpeed and no guard against overshooting
        /// the target.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float omega = 2f / Math.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 cambio = current - target, temp = (currentVelocity + omega * cambio) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            return target + (cambio + temp) * exp;
        }

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Quaternion Euler(float x, float y, float z) => Eje(0f, 1f, 0f, y) * Eje(1f, 0f, 0f, x) * Eje(0f, 0f, 1f, z);

        static Quaternion Eje(float ex, float ey, float ez, float grados)
        {
            double m = grados * Mathf.Deg2Rad / 2f, s = Math.Sin(m);
            return new Quaternion((float)(ex * s), (float)(ey * s), (float)(ez * s), (float)Math.Cos(m));
        }

        public Vector3 eulerAngles => new Vector3(
            Grados(Math.Asin(Math.Clamp(-2f * (y * z - w * x), -1f, 1f))),
            Grados(Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y))),
            Grados(Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z))));

        static float Grados(double radianes)
        {
            float g = (float)(radianes * Mathf.Rad2Deg) % 360f;
            return g < 0f ? g + 360f : g;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Quaternion p = rotation * new Quaternion(point.x, point.y, point.z, 0f) * Inverse(rotation);
            return new Vector3(p.x, p.y, p.z);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, signo = d < 0f ? -1f : 1f, ka = 1f - t, kb = t;
            d = Math.Abs(d);
            if (d < 0.9995f)
            {
                double angulo = Math.Acos(d), s = Math.Sin(angulo);
                ka = (float)(Math.Sin((1f - t) * angulo) / s);
                kb = (float)(Math.Sin(t * angulo) / s);
            }
            kb *= signo;
            return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
        }

        /// <summary>
        /// A zero vector gives NaN angles here, while Unity returns the identity rotation.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward) =>
            Euler(-(float)Math.Asin(forward.y / forward.magnitude) * Mathf.Rad2Deg, (float)Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Between keys this eases with a smoothstep and flat tangents, ignoring the key tangents
        /// Unity uses.
        /// </summary>
        public float Evaluate(float time)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    if (i == 0) return keys[0].value;
                    float u = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * u * u * (3f - 2f * u);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
