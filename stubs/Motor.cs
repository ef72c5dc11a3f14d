// Stand-in for Unity's player loop (not the engine): the scene's objects, the frames, a plain physics step, the contacts that the host says and the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Motor
    {
        class Contacto
        {
            public GameObject a, b;
            public float resto;
            public bool tocando;
        }

        internal static List<GameObject> objetos = new List<GameObject>(), destruir = new List<GameObject>();
        static List<Contacto> contactos = new List<Contacto>();

        public static void Reiniciar()
        {
            objetos.Clear();
            destruir.Clear();
            contactos.Clear();
            Input.Reiniciar();
            Time.time = 0f;
            Application.targetFrameRate = 0;
        }

        // Saca un objeto de la escena: queda como prefab, solo para Instantiate.
        public static void Prefab(GameObject g)
        {
            objetos.Remove(g);
            g.transform.hijos.ForEach(h => Prefab(h.gameObject));
        }

        internal static void Llamar(object c, string metodo, params object[] argumentos)
        {
            try
            {
                c.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, argumentos);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(FormattableString.Invariant($"{Time.time:F2} {e.InnerException.GetType().Name}: {e.InnerException.Message}"));
            }
        }

        internal static GameObject Instanciar(GameObject original)
        {
            var mapa = new Dictionary<Object, Object>();
            GameObject copia = Copiar(original, mapa);
            copia.name = original.name + "(Clone)";
            foreach (var c in mapa.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && mapa.TryGetValue(o, out Object nuevo))
                            f.SetValue(c, nuevo);
            copia.transform.parent = null;
            // Awake reaches components of inactive copies too, where Unity waits until they are
            // active.
            foreach (var c in mapa.Values.OfType<Component>()) Llamar(c, "Awake");
            return copia;
        }

        static GameObject Copiar(GameObject original, Dictionary<Object, Object> mapa)
        {
            var g = (GameObject)original.Clonar();
            mapa[original] = g;
            objetos.Add(g);
            g.componentes = original.componentes.Select(c =>
            {
                var k = (Component)c.Clonar();
                k.gameObject = g;
                return (Component)(mapa[c] = k);
            }).ToList();
            g.transform = (Transform)mapa[original.transform];
            g.transform.hijos = original.transform.hijos.Select(h => Copiar(h.gameObject, mapa).transform).ToList();
            return g;
        }

        public static void Frame()
        {
            // Each frame lasts exactly 1/targetFrameRate seconds, or 1/60 when that is 0 or less,
            // instead of Unity's measured time.
            Time.deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
            Time.time += Time.deltaTime;
            Input.Avanzar();
            var scripts = objetos.SelectMany(o => o.componentes).OfType<MonoBehaviour>().ToList();
            foreach (var s in scripts.Where(s => Activo(s) && !s.iniciado))
            {
                s.iniciado = true;
                Llamar(s, "Start");
            }
            // FixedUpdate runs once per frame with the frame's deltaTime, unlike Unity's fixed
            // timestep, which may run it zero or several times.
            foreach (var s in scripts.Where(s => s.iniciado && Activo(s))) Llamar(s, "FixedUpdate");
            Fisica();
            foreach (var s in scripts.Where(s => s.iniciado && Activo(s))) Llamar(s, "Update");
            destruir.ForEach(Quitar);
            destruir.Clear();
        }

        static bool Activo(Behaviour b) => b.enabled && !b.destruido && b.gameObject.activeInHierarchy;

        static void Quitar(GameObject g)
        {
            g.destruido = true;
            g.componentes.ForEach(c => c.destruido = true);
            objetos.Remove(g);
            g.transform.parent?.hijos.Remove(g.transform);
            g.transform.hijos.ToList().ForEach(h => Quitar(h.gameObject));
        }

        // Los dos objetos se tocan durante esos segundos (al menos un paso de física).
        public static void Tocar(GameObject a, GameObject b, float segundos) => contactos.Add(new Contacto { a = a, b = b, resto = segundos });

        static void Fisica()
        {
            float dt = Time.deltaTime;
            foreach (var rb in objetos.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null))
            {
                rb.velocity.y -= 9.81f * dt;
                Vector3 p = rb.transform.position + rb.velocity * dt;
                // Unlike Unity, every rigidbody lands on a plane at y = 0 here and loses 6 m/s of
                // horizontal speed per second, 0.1 per frame at 60 fps, stopping instead of
                // reversing.
                if (p.y <= 0f)
                {
                    p.y = 0f;
                    rb.velocity.y = 0f;
                    var horizontal = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
                    rb.velocity -= horizontal * Mathf.Min(1f, 6f * dt / horizontal.magnitude);
                }
                rb.transform.position = p;
            }
            foreach (var c in contactos.ToList())
            {
                // Collisions come only from Tocar, not from collider shapes, and no
                // OnCollisionExit is sent when a contact ends, as Unity would.
                bool toca = Solido(c.a) && Solido(c.b);
                if (toca)
                {
                    string mensaje = c.tocando ? "OnCollisionStay" : "OnCollisionEnter";
                    var punto = new[] { new ContactPoint { point = (c.a.transform.position + c.b.transform.position) / 2f } };
                    Enviar(c.a, mensaje, new Collision { gameObject = c.b, contacts = punto });
                    Enviar(c.b, mensaje, new Collision { gameObject = c.a, contacts = punto });
                }
                c.tocando = toca;
                if ((c.resto -= dt) <= 0f) contactos.Remove(c);
            }
        }

        static bool Solido(GameObject g) => g != null && g.activeInHierarchy && g.GetComponent<Collider>() is Collider k && k.enabled;

        static void Enviar(GameObject g, string mensaje, Collision colision) => g.GetComponents<MonoBehaviour>().ToList().ForEach(s => Llamar(s, mensaje, colision));

        public static string Pantalla()
        {
            var texto = new StringBuilder(FormattableString.Invariant($"--- {Time.time:F2} s ---\n"));
            foreach (var g in objetos.Where(o => o.transform.parent == null)) Ver(g, "", texto);
            return texto.ToString();
        }

        static void Ver(GameObject g, string sangria, StringBuilder texto)
        {
            if (!g.activeInHierarchy) return;
            texto.Append($"{sangria}{g.name} {g.transform.position}");
            foreach (var v in g.componentes.Select(c => c.Ver()).Where(v => v != null)) texto.Append(" | " + v);
            texto.AppendLine();
            g.transform.hijos.ForEach(h => Ver(h.gameObject, sangria + "  ", texto));
        }
    }
}
