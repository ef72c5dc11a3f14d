/*
 * Builds a playable scene in code and exposes the pieces the tests drive. The constructor resets
 * Motor and seeds Random, then builds three prefabs (baqueta, damage text, enemy), the HUD canvas
 * and the player, and wires them all into Estatus, UIPersona and the controller. It adds an enemy
 * generator that points at the enemy prefab, the camera and the HUD, and then runs one frame.
 * Afterwards tests advance time with Esperar and land baqueta hits with Golpe.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

// Lo que en Unity guardan la escena y los prefabs, construido en código con sonidos e imágenes en blanco.
public class Escena
{
    /// <summary>
    /// All of these are assigned once by the constructor and are read or changed by the tests.
    /// </summary>
    public GameObject jugador, canvas;
    public Estatus estatus;
    public RigidbodyFirstPersonController controlador;
    public Animator anim;
    public UIPersona ui;
    public Text fps;
    public cambiarEstado habilidad;

    /// <summary>
    /// Whatever tipobaquetas names, the only prefab placed in estatus.baquetasdispo is the one
    /// named Baqueta_default.
    /// </summary>
    public Escena(int semilla, string tipobaquetas = "Baqueta_default")
    {
        // The reset comes before any object is built, because each new GameObject adds itself to
        // Motor.objetos.
        Motor.Reiniciar();
        // Any Random draws made after this point repeat for the same seed.
        Random.InitState(semilla);
        new GameObject("FPStarget", typeof(FPStarget));

        var baqueta = new GameObject("Baqueta_default", typeof(CapsuleCollider));
        baqueta.AddComponent<baquetaColision>().fuerza = new Vector3(5f, 5f, 5f);
        Motor.Prefab(baqueta);

        var danotext = new GameObject("Dano", typeof(RectTransform), typeof(Text));
        danotext.AddComponent<danotextscript>().origscale = new Vector3(1f, 1f, 1f);
        Motor.Prefab(danotext);

        var enemigo = new GameObject("Enemigo", typeof(Rigidbody), typeof(CapsuleCollider)) { tag = "danable" };
        var enemigoestatus = enemigo.AddComponent<EnemyPruebaEstatus>();
        enemigoestatus.danotext = danotext;
        enemigoestatus.fuerza = new Vector3(3f, 3f, 3f);
        // The health bar is a child Canvas named Barra, and the name text and the Vida slider hang
        // under it.
        enemigoestatus.canvasesto = Hijo<Canvas>("Barra", enemigo);
        enemigoestatus.nombreesto = Hijo<Text>("Nombre", enemigoestatus.canvasesto.gameObject);
        enemigoestatus.vidaesto = Hijo<Slider>("Vida", enemigoestatus.canvasesto.gameObject);
        Hijo<ParticleSystem>("Particulas", enemigo);
        Motor.Prefab(enemigo);

        canvas = new GameObject("HUD", typeof(Canvas));
        ui = canvas.AddComponent<UIPersona>();
        ui.slide = Hijo<Slider>("Potencia", canvas);
        ui.potencia = ui.slide.gameObject;
        ui.filly = Hijo<Image>("Relleno", ui.potencia);
        ui.backy = Hijo<Image>("Fondo", ui.potencia);
        ui.velocidadpotencia = 1f;
        ui.cara = Hijo<cambiarCara>("Cara", canvas);
        ui.cara.hijo = Hijo<Image>("Imagen", ui.cara.gameObject).gameObject;
        ui.cara.normal = Imagen("cara_normal");
        ui.cara.dolor = Imagen("cara_dolor");
        ui.cara.curado = Imagen("cara_curado");
        ui.sangre = Hijo<Image>("Sangre", canvas).gameObject;
        ui.sangreanchomax = 50f;
        ui.velocidadsangre = 0.1f;
        ui.embolo = Hijo<Image>("Embolo", canvas).gameObject;
        fps = Hijo<Text>("FPS", canvas);
        fps.gameObject.AddComponent<FPSmarcador>();
        habilidad = Hijo<Image>("Habilidad", canvas).gameObject.AddComponent<cambiarEstado>();
        habilidad.disponible = Imagen("habilidad_disponible");
        habilidad.nodisponible = Imagen("habilidad_nodisponible");
        habilidad.activo = Imagen("habilidad_activa");

        jugador = new GameObject("Jugador", typeof(Rigidbody), typeof(CapsuleCollider)) { tag = "Player" };
        estatus = jugador.AddComponent<Estatus>();
        controlador = jugador.AddComponent<RigidbodyFirstPersonController>();
        jugador.AddComponent<modernoHeadBob>();
        // Four sources are added: Estatus.Init receives all of them, and the controller plays
        // footsteps on the first one.
        for (int i = 0; i < 4; i++) jugador.AddComponent<AudioSource>();
        anim = Hijo<Animator>("Modelo", jugador);
        controlador.cam = Hijo<Camera>("Camara", jugador);
        controlador.cam.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        controlador.sonidopaso = Sonido("paso");
        estatus.rigidfirst = controlador;
        estatus.uiperso = ui;
        estatus.baquetasdispo = new[] { baqueta };
        estatus.tipobaquetas = tipobaquetas;
        estatus.sonidogolpes = new[] { Sonido("golpe_nada"), Sonido("golpe_der"), Sonido("golpe_izq"), Sonido("golpe_doble") };
        estatus.sonidobeep = new[] { Sonido("beep_fuerte"), Sonido("beep"), Sonido("beep_fallo"), Sonido("beep_nuevo_ritmo") };
        estatus.sonidodolor = new[] { Sonido("dolor_ay"), Sonido("dolor_uf") };
        estatus.particledolor = Hijo<ParticleSystem>("Dolor", jugador);
        estatus.segundosInvencible = 1f;
        // The rhythm starts empty; tests that need a fixed rhythm assign their own before
        // attacking.
        estatus.ritmodefault = new int[0];

        var generador = new GameObject("Generador").AddComponent<enemyGenerador>();
        generador.enemigo = enemigo;
        generador.persocam = controlador.cam;
        generador.canvaspersonaje = canvas;
        // One frame runs before the constructor returns, so every test starts from a scene that
        // has already ticked once.
        Motor.Frame();
    }

    /// <summary>
    /// The new child starts at the world origin, and SetParent keeps that world position. Its local
    /// offset is therefore zero only while the parent sits at the origin, as every parent does
    /// during construction.
    /// </summary>
    static T Hijo<T>(string nombre, GameObject padre) where T : Component
    {
        var hijo = new GameObject(nombre);
        hijo.transform.SetParent(padre.transform);
        return hijo.AddComponent<T>();
    }

    /// <summary>
    /// The clip holds only a name, which is what the tests match against, for example in the
    /// printed "♪ paso" lines.
    /// </summary>
    static AudioClip Sonido(string nombre) => new AudioClip { name = nombre };

    /// <summary>
    /// As with the sounds, the tests tell sprites apart only by name, for example "cara_dolor".
    /// </summary>
    static Sprite Imagen(string nombre) => new Sprite { name = nombre };

    /// <summary>
    /// Searched again on every access, so once the generator replaces an enemy this returns the new
    /// one. If no EnemyPruebaEstatus is active, FindObjectOfType gives null and reading .gameObject
    /// throws NullReferenceException.
    /// </summary>
    public GameObject enemigo => Object.FindObjectOfType<EnemyPruebaEstatus>().gameObject;

    public void Esperar(float segundos)
    {
        // The frame count is seconds × targetFrameRate, rounded. At 120 fps, Esperar(0.5f) runs 60
        // frames. With a frame rate of 0, no frame runs.
        for (int i = Mathf.RoundToInt(segundos * Application.targetFrameRate); i > 0; i--) Motor.Frame();
    }

    // La baqueta de esa mano toca al enemigo en el siguiente frame.
    public void Golpe(bool izquierda)
    {
        // The baqueta is looked up under the hand bone, so this works for whichever baqueta clone
        // Estatus has attached to that hand.
        var mano = anim.GetBoneTransform(izquierda ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand);
        Motor.Tocar(mano.GetComponentInChildren<baquetaColision>().gameObject, enemigo, Time.deltaTime);
    }
}
