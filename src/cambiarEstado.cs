/*
 * Shows a skill's availability by swapping the sprite on this object's own Image among three
 * sprites, keyed by a numeric state code and set to Disponible on Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class cambiarEstado : MonoBehaviour {

    int estado; 
    public static int Disponible = 0;
    public static int NoDisponible = -1;
    public static int Activo = 1;
    public Sprite disponible;
    public Sprite nodisponible;
    public Sprite activo;
    void Start(){
        cambiar(Disponible);
    }
    //parámetros: -1:apagado 0:disponible 1:activando

    //Cambia el sprite dependiendo del estado 
    public void cambiar(int aque){
        if (aque==Disponible){
            this.GetComponent<Image> ().sprite = disponible;
        }else if(aque==NoDisponible){
            this.GetComponent<Image> ().sprite = nodisponible;
        }else if (aque==Activo){
            this.GetComponent<Image> ().sprite = activo;
        }else{
            // Values other than 0, -1 and 1 throw, leaving the current sprite in place.
            throw new System.Exception("No hay más opciones de estado de habilidad");
        }
    }
}
