/*
 * Shows one of three face sprites on a child object's Image, chosen by a numeric state code and
 * reset to Normal on Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class cambiarCara : MonoBehaviour
{
    int estado;
    public static int Normal = 0;
    public static int Dolor = -1;
    public static int Curado = 1;
    public GameObject hijo;
    public Sprite normal;
    public Sprite dolor;
    public Sprite curado;
    void Start(){
       cambiar(Normal);
    }
    /// <summary>
    /// Codes 0, -1 and 1 set estado and the matching sprite; any other value throws before either
    /// changes.
    /// </summary>
    public void cambiar(int aque){

        if (aque==Normal){
            estado=Normal;
            hijo.GetComponent<Image> ().sprite = normal;
        }else if(aque==Dolor){
             estado=Dolor;
            hijo.GetComponent<Image> ().sprite = dolor;
        }else if (aque==Curado){
             estado=Curado;
            hijo.GetComponent<Image> ().sprite = curado;
        }else{
            throw new System.Exception("No hay más caras");
        }
    }
}
