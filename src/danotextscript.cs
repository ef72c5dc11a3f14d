/*
 * Floats a damage number over a world object on a UI canvas. Each frame it projects the target to
 * screen space, shows the text with a leading minus, fades it out and raises it by
 * distanciaarecorrer over tiempomax seconds, then destroys itself. Values ending in "!" flash a
 * random colour every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class danotextscript : MonoBehaviour
{
    public float tiempomax = 1;
    public float distanciaarecorrer = 100;

    [HideInInspector] public Text texto;
    [HideInInspector] public Rigidbody objetoorig;
    [HideInInspector] public Camera persocam;
    [HideInInspector] public string dano;


    RectTransform recttrans;

    public Vector3 origscale;
    Vector3 posicionorig;

    float tiempoactivo;

    Canvas canv;
    void Start()
    {
        texto = GetComponent<Text>();

        recttrans = GetComponent<RectTransform>();
        recttrans.localScale = origscale;
    }

    // Update is called once per frame
    void Update()
    {
        tiempoactivo += Time.deltaTime;
        canv = GetComponentInParent<Canvas>();

        if (tiempoactivo < tiempomax && objetoorig != null)
        {
            // Dividing by the canvas scale factor turns screen pixels into canvas units, so the
            // text lines up at any resolution.
            posicionorig = persocam.WorldToScreenPoint(objetoorig.transform.position) / canv.scaleFactor;

            texto.text = "-" + dano;

            Color color = texto.color;

            if (dano.EndsWith("!"))
            {
                color = Random.ColorHSV();
            }


            // Alpha and rise are both linear: with tiempomax 1, at 0.25 seconds alpha is 0.75 and
            // the text sits 25 units up.
            color.a = 1 - (tiempoactivo / tiempomax);
            texto.color = color;

            recttrans.localScale = origscale / canv.scaleFactor;
            recttrans.anchoredPosition = new Vector2(posicionorig.x, posicionorig.y + (tiempoactivo / tiempomax) * distanciaarecorrer);

        }
        else if (tiempoactivo >= tiempomax)
        {
            // If the target is destroyed early, the text stops updating and stays frozen until
            // this point.
            Destroy(gameObject);
        }

    }
}
