/*
 * Runs an enemy that takes and deals damage through the IDano interface. While it touches an
 * object tagged Player, every physics step sends its own damage, doble flag and force to that
 * object's recibirDano. When hit, it lowers vida, updates the health slider, takes an impulse and,
 * unless doble is negative, plays particles at the contact and spawns a floating damage text.
 * Start must run before any hit, since it caches the Rigidbody and particles; persocam and
 * canvaspersonaje are set from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnemyPruebaEstatus : MonoBehaviour, IDano
{
    public int vida = 100;
    public int danoahacer = 50;

    int vidaorig;


    //gameObjects de la barra de vida
    public Camera persocam;
    [HideInInspector] public GameObject canvaspersonaje;
    public GameObject danotext;
    public Canvas canvasesto;
    public Text nombreesto;
    public Slider vidaesto;

    //físicas
    Rigidbody cuerpo;
    ParticleSystem particle;
    public Vector3 fuerza;

    [HideInInspector]
    public int doble;


    void Start()
    {
        // Keeps the starting health so the slider maximum stays fixed as vida falls.
        vidaorig = vida;
        particle = GetComponentInChildren<ParticleSystem>();
        particle.Stop();

        cuerpo = GetComponent<Rigidbody>();

        nombreesto.text = transform.name;
        vidaesto.maxValue = vidaorig;
        vidaesto.minValue = 0;
        vidaesto.value = vida;

        // A zero threshold keeps the body from sleeping, so contact callbacks and impulses keep
        // acting while it rests.
        cuerpo.sleepThreshold = 0f;
    }
    void Update()
    {

        // Turns the health bar toward the camera every frame so it stays readable.
        canvasesto.transform.LookAt(persocam.transform);

    }



    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // This runs every step while the contact lasts, so damage repeats for as long as the
            // Player is touched.
            ExecuteEvents.Execute<IDano>(collision.gameObject, null, (x, y) => x.recibirDano(danoahacer, doble, fuerza, collision.contacts));
        }
    }

    public void recibirDano(int dano, int doble, Vector3 fuerza, ContactPoint[] contacts)
    {
        vida -= dano;
        vidaesto.value = vida;

        cuerpo.AddForce(fuerza, ForceMode.Impulse);

        // A negative doble skips all effects, zero shows the plain number, and a positive value
        // shows, e.g., "50x2!".
        if (doble >= 0)
        {
            // Only the first contact is used, so contacts must hold at least one point.
            particle.transform.position = contacts[0].point;
            particle.Play();
            particle.startLifetime = particle.startLifetime;

            GameObject danotex = Instantiate(danotext);
            danotex.transform.SetParent(canvaspersonaje.transform);
            danotextscript danoscript = danotex.GetComponent<danotextscript>();
            danoscript.objetoorig = cuerpo;
            danoscript.persocam = persocam;

            if (doble > 0)
            {
                danoscript.dano = dano.ToString() + "x2!";
            }
            else
            {
                danoscript.dano = dano.ToString();
            }

        }
    }

    public void ganarVida(int ganavida)
    {
        vida += ganavida;
    }
}
