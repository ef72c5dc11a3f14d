/*
 * Keeps exactly one enemy alive at a time. Start spawns it at a random spot and hands it the
 * camera and damage-text canvas it needs. FixedUpdate then replaces it with a fresh spawn once its
 * vida reaches zero or below.
 */
using UnityEngine;

public class enemyGenerador : MonoBehaviour
{
    public GameObject enemigo;

    GameObject enemigoactual;
    EnemyPruebaEstatus estatus;

    public Camera persocam;
    public GameObject canvaspersonaje;

    public float distanciamax= 70;
    void Start()
    {
        enemigoactual = Instantiate(enemigo);

        // With distanciamax 70, x and z each fall in [-70, 70], and the enemy always starts at
        // height 5.
        enemigoactual.transform.position = new Vector3(Random.Range(-distanciamax,distanciamax), 5 ,Random.Range(-distanciamax,distanciamax));

        estatus = enemigoactual.GetComponent<EnemyPruebaEstatus>();
        estatus.persocam = persocam;
        estatus.canvaspersonaje = canvaspersonaje;

    }


    void FixedUpdate()
    {
        if(estatus.vida <= 0)
        {
            // The reference is replaced right away, so the destroyed enemy is not checked again in
            // the next step.
            Destroy(enemigoactual);

            enemigoactual = Instantiate(enemigo);

            enemigoactual.transform.position = new Vector3(Random.Range(-distanciamax,distanciamax), 5 ,Random.Range(-distanciamax,distanciamax));

            estatus = enemigoactual.GetComponent<EnemyPruebaEstatus>();
            estatus.persocam = persocam;
            estatus.canvaspersonaje = canvaspersonaje;

        }
        
    }
}
