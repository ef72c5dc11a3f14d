/*
 * HUD tests. The face and the skill icon switch to the sprite for each state and reject unknown
 * states. The javelin skill pulls the camera in, fills the power bar while Fire1 is held, fades it
 * and hides it. The FPS counter reads 120 after a second, and ganarVida sent through ExecuteEvents
 * heals both the player and the enemy.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HudTests : Prueba
{
    [Fact]
    public void CaraEIconoMuestranElSpriteDeCadaEstadoYNoAceptanOtro()
    {
        var cara = e.ui.cara.hijo.GetComponent<Image>();
        var icono = e.habilidad.GetComponent<Image>();
        foreach (var (estado, nombre) in new[] { (cambiarCara.Dolor, "cara_dolor"), (cambiarCara.Curado, "cara_curado"), (cambiarCara.Normal, "cara_normal") })
        {
            e.ui.cara.cambiar(estado);
            Assert.Equal(nombre, cara.sprite.name);
        }
        foreach (var (estado, nombre) in new[] { (cambiarEstado.Activo, "habilidad_activa"), (cambiarEstado.NoDisponible, "habilidad_nodisponible"), (cambiarEstado.Disponible, "habilidad_disponible") })
        {
            e.habilidad.cambiar(estado);
            Assert.Equal(nombre, icono.sprite.name);
        }
        // Values that are not one of the defined state constants throw Exception.
        Assert.Throws<Exception>(() => e.ui.cara.cambiar(2));
        Assert.Throws<Exception>(() => e.habilidad.cambiar(-2));
    }

    [Fact]
    public void LaJabalinaAcercaLaCamaraYLlenaYApagaLaPotencia()
    {
        Frame("Habilidad 1");
        // After 8.5 s the javelin skill has pulled the zoom fully in and shown the power bar.
        e.Esperar(8.5f);
        Assert.Equal(0f, e.controlador.mouseLook.cantidadzoom.z);
        Assert.True(e.ui.potencia.activeInHierarchy);
        Input.Pulsar("Fire1");
        e.Esperar(0.5f);
        // With velocidadpotencia set to 1 in Escena, half a second of Fire1 is expected to fill
        // about half the slider.
        Assert.InRange(e.ui.slide.value, 0.4f, 0.6f);
        Input.Soltar("Fire1");
        e.Esperar(1f);
        Assert.InRange(e.ui.filly.color.a, 0.4f, 0.6f);
        e.Esperar(1.2f);
        // About 2.2 s after Fire1 is released, the power bar is hidden; using the skill again
        // shows it with both images fully opaque.
        Assert.False(e.ui.potencia.activeInHierarchy);
        Frame("Habilidad 1");
        Assert.True(e.ui.potencia.activeInHierarchy);
        Assert.Equal(1f, e.ui.filly.color.a);
        Assert.Equal(1f, e.ui.backy.color.a);
    }

    [Fact]
    public void ElMarcadorDaLos120FpsYGanarVidaCuraAJugadorYEnemigo()
    {
        e.Esperar(1f);
        Assert.EndsWith("(120 fps)", e.fps.text);
        var enemigo = e.enemigo.GetComponent<EnemyPruebaEstatus>();
        // ExecuteEvents calls ganarVida on the IDano handler of each object. The player goes from
        // 5000 to 5007 and the enemy from 100 to 107, with no cap at those starting values.
        ExecuteEvents.Execute<IDano>(e.jugador, null, (x, y) => x.ganarVida(7));
        ExecuteEvents.Execute<IDano>(e.enemigo, null, (x, y) => x.ganarVida(7));
        Assert.Equal(5007, e.estatus.vida);
        Assert.Equal(107, enemigo.vida);
    }
}
