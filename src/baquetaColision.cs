/*
 * On hitting an object tagged danable, sends it an IDano damage event with the damage, the doble
 * value, a force and the contact points, then switches off its own capsule collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class baquetaColision : MonoBehaviour
{
    [HideInInspector] public int danoahacer;
    [HideInInspector] public Vector3 direcion;
    public Vector3 fuerza;
    Vector3 resultado;

    [HideInInspector]
    public int doble;

    CapsuleCollider coli;

    void Start()
    {
        coli = GetComponent<CapsuleCollider>();
        resultado = new Vector3();
    }


    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "danable")
        {
            // Scale multiplies component by component: direction (1,0,0) with force (5,2,0) gives
            // (5,0,0).
            resultado = Vector3.Scale(direcion, fuerza);
            ExecuteEvents.Execute<IDano>(collision.gameObject, null, (x,y) => x.recibirDano(danoahacer, doble, resultado, collision.contacts));
            // With the collider off, later contacts raise no further OnCollisionEnter calls, so
            // one swing deals damage once.
            coli.enabled = false;
        }
    }

}
