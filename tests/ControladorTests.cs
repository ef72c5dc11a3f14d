/*
 * Controller tests. Walking forward for one second moves the player about 5 units, bobs the camera
 * and plays 2 or 3 steps. The mouse clamps the pitch and the scroll wheel zooms to maxzoom, while
 * holding Fire3 looks behind. Both baqueta types end with Baqueta_default clones in the hands,
 * with their colliders off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControladorTests : Prueba
{
    [Fact]
    public void AndarMueveAlJugadorBalanceaLaCamaraYSuenanPasos()
    {
        var camara = e.controlador.cam.transform;
        e.Esperar(2f);
        Input.PonerEje("Vertical", 1f);
        // At 120 fps, 120 frames is one second of walking at velocidad 5, so z should reach about
        // 5.
        var alturas = Enumerable.Range(0, 120).Select(i => { Motor.Frame(); return camara.localPosition.y; }).ToArray();
        Assert.InRange(e.jugador.transform.position.z, 4.5f, 5.5f);
        Assert.True(alturas.Max() - alturas.Min() > 0.02f);
        Assert.InRange(Tiempos("paso").Length, 2, 3);
        Input.PonerEje("Horizontal", 1f);
        e.Esperar(0.5f);
        // Diagonal input is clamped to length 1, so speed stays near 5 rather than about 7.07.
        Assert.InRange(e.jugador.GetComponent<Rigidbody>().velocity.magnitude, 4.9f, 5f);
    }

    [Fact]
    public void LaCamaraSeLimitaSeAlejaHastaMaxzoomYMiraAtras()
    {
        var ml = e.controlador.mouseLook;
        var camara = e.controlador.cam.transform;
        Input.PonerEje("Mouse Y", 1f);
        Input.PonerEje("Mouse ScrollWheel", -1f);
        e.Esperar(0.5f);
        // eulerAngles reports angles in 0 to 360, so a negative MinimumX shows as 360 + MinimumX.
        Assert.Equal(360f + ml.MinimumX, camara.localRotation.eulerAngles.x, 2);
        Assert.Equal(1f, e.anim.GetLayerWeight(ml.layercuerpoarriba), 3);
        Assert.Equal(ml.maxzoom * ml.proporcionzoom.z, ml.cantidadzoom.z);
        Input.Pulsar("Fire3");
        e.Esperar(0.1f);
        Assert.True(camara.forward.z < -0.9f);
        Input.Soltar("Fire3");
        e.Esperar(0.1f);
        Assert.True(camara.forward.z > 0.9f);
    }

    [Theory]
    [InlineData("Baqueta_default")]
    [InlineData("Baqueta_larga")]
    public void AlEmpezarElJugadorLlevaSusBaquetasEnLasManosYAtacaConEllas(string tipo)
    {
        // Replaces the scene Prueba built with one that uses the given baqueta type.
        e = new Escena(1, tipo);
        foreach (var mano in new[] { HumanBodyBones.RightHand, HumanBodyBones.LeftHand })
        {
            var baqueta = e.anim.GetBoneTransform(mano).GetComponentInChildren<baquetaColision>();
            Assert.Equal("Baqueta_default(Clone)", baqueta.name);
            Assert.False(baqueta.GetComponent<CapsuleCollider>().enabled);
        }
        Atacar();
        Seguir(1);
        Assert.Equal(1, e.estatus.numbaquetas);
    }
}
