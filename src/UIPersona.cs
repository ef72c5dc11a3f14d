/*
 * Drives a player HUD: a blood bar that widens as life is lost, a plunger that jumps to the bar's
 * target end, a face that shakes and changes expression while the bar animates, and a power meter.
 * Init must run first, because it computes the width per point of life and captures the rest
 * positions that the other methods offset from. modificarvida sets a pending width change, and
 * Update eases that change in over several frames. The power meter is driven by potenapagar: -1
 * makes the slider sweep back and forth, a positive value fades the meter out over that many
 * seconds, and the meter hides once the fade passes zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPersona : MonoBehaviour
{
    public GameObject potencia;
    public Image filly, backy;
    public Slider slide;
    public float velocidadpotencia;
    [HideInInspector] public float potenapagar, potenapagarini;
    private bool primeravez = true;
    private Color potecolor = new Color(0f, 1f, 0f, 1f);
    public cambiarCara cara;
    private Vector3 carapos, caraposorig;
    public GameObject sangre;
    public float sangreanchomax;
    /// <summary>
    /// unidadsangre is bar width per point of life; modificarancho is width still to apply;
    /// anchoobjetivo is the width once all of it has been applied.
    /// </summary>
    private float unidadsangre, modificarancho, anchoobjetivo;
    public float velocidadsangre;
    private Vector3 sangreancho = new Vector3(1f, 1f, 1f);
    public GameObject embolo;
    private Vector3 emboloposicionorig, embolopos;

	public void Init(int vida, int vidamax)
	{
        if (primeravez)
        {
            // Example: sangreanchomax 10 and vidamax 5 give 2 per point, so vida 3 starts the bar
            // at 1 + 2 * 2 = 5.
            unidadsangre = sangreanchomax / vidamax;
            sangreancho.x = 1f + (vidamax - vida) * unidadsangre;
            sangre.transform.localScale = sangreancho;
            emboloposicionorig = embolo.transform.localPosition;
            embolopos = emboloposicionorig;
            caraposorig = cara.transform.localPosition;
            carapos = caraposorig;
            slide.value = 0f;
            potenapagar = 0f;
            potencia.SetActive(false);
            primeravez = false;
        }

	}

    private void Update()
    {
        if (potencia.activeInHierarchy)
        {
            if (potenapagar == -1)
            {
                if (slide.value < 1 && slide.value > 0)
                {
                    slide.value += Time.deltaTime / velocidadpotencia;
                    // Colour goes from green to yellow over the first half and from yellow to red
                    // after it; at 0.75 red is 0.75 and green is 0.5.
                    if (slide.value > 0.5f)
                    {
                        potecolor.r = slide.value;
                        potecolor.g = 2 - slide.value * 2;
                    }
                    else
                    {
                        potecolor.r = slide.value * 2;
                        potecolor.g = 1f;
                    }
                    filly.color = potecolor;
                }
                else
                {
                    // At either end of the range the direction flips and one step is taken back
                    // toward the inside.
                    velocidadpotencia *= -1f;
                    slide.value += Time.deltaTime / velocidadpotencia;
                }
            }
            else if (potenapagar > 0)
            {
                Color backycolor = backy.color;
                potecolor.a = potenapagar / potenapagarini;
                backycolor.a = potenapagar / potenapagarini;
                filly.color = potecolor;
                backy.color = backycolor;
                potenapagar -= Time.deltaTime;
            }
            else if (potenapagar < 0f)
            {
                potencia.SetActive(false);
                potenapagar = 0f;
                potecolor.a = 1f;
                filly.color = potecolor;
                Color backycolor = backy.color;
                backycolor.a = 1f;
                backy.color = backycolor;
            }
        }
        if (Mathf.Abs(modificarancho) > 0.1f)
        {
            // Each frame applies the fraction velocidadsangre of what remains, so the bar eases
            // toward its target while the face jitters by up to 5 units.
            float mod = modificarancho * velocidadsangre;
            modificarancho -= mod;
            sangreancho.x += mod;
            sangre.transform.localScale = sangreancho;
            carapos.x = caraposorig.x + Random.Range(-5f, 5f);
            carapos.y = caraposorig.y + Random.Range(-5f, 5f);
            cara.transform.localPosition = carapos;
        }
        else if (Mathf.Abs(modificarancho) < 0.1f && modificarancho != 0)
        {
            // Snaps to the exact target so easing remainders don't build up, then restores the
            // normal face and its rest position.
            modificarancho = 0;
            sangreancho.x = anchoobjetivo;
            sangre.transform.localScale = sangreancho;
            cara.cambiar(cambiarCara.Normal);

            carapos = caraposorig;
            cara.transform.localPosition = carapos;
        }
    }

	public void modificarvida(int cantivida)
	{
        if (cantivida < 0)
        {
            cara.cambiar(cambiarCara.Dolor);
        }
        // Losing life widens the bar: with 2 per point, cantivida -1 adds 2 to the pending change,
        // and a width of 5 gives a target of 7. The plunger moves straight to that target while
        // Update brings the bar there gradually.
        modificarancho -= cantivida * unidadsangre;
        anchoobjetivo = sangreancho.x + modificarancho;
        embolopos.x = emboloposicionorig.x + anchoobjetivo;
        embolo.transform.localPosition = embolopos;
	}

}
