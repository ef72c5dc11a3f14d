/*
 * Combat tests on the scene that Prueba builds. An attack runs a count-in and a demonstration of
 * the rhythm. The tests then check the beeps, how following the rhythm raises the baqueta count
 * and damage, and how a miss resets damage. They also check baqueta hits on the enemy, enemy
 * contact with the player, enemy respawn, the sound order of a fixed rhythm, and that both hands
 * push the same.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombateTests : Prueba
{
    /// <summary>
    /// Finds the baqueta attached under the given hand bone.
    /// </summary>
    baquetaColision Baqueta(HumanBodyBones mano) => e.anim.GetBoneTransform(mano).GetComponentInChildren<baquetaColision>();

    [Fact]
    public void ElRitmoSeguidoSubeElDanoYUnFalloLoDevuelve()
    {
        Atacar();
        // The first entry of ritmoactual is never played, so there are Length - 1 beats; the
        // count-in and the demonstration give one beep per beat each.
        int negras = e.estatus.ritmoactual.Length - 1;
        Assert.Equal(2 * negras, Beeps());
        Seguir(1);
        Assert.Equal(1, e.estatus.numbaquetas);
        Assert.True(Baqueta(HumanBodyBones.RightHand).danoahacer > e.estatus.danodefault);
        HastaBeep();
        // Presses a button that beat 2 does not ask for: Fire2 when it wants Fire1 alone, Fire1
        // otherwise. This should produce exactly one beep_fallo.
        Frame(e.estatus.ritmoactual[2] == 2 ? "Fire2" : "Fire1");
        e.Esperar(0.2f);
        Assert.Single(Tiempos("beep_fallo"));
        Assert.Equal(e.estatus.danodefault, Baqueta(HumanBodyBones.LeftHand).danoahacer);
    }

    [Fact]
    public void TrasCambiodenivelAciertosSuenaElRitmoNuevoYSubeElTempo()
    {
        Atacar();
        Seguir(e.estatus.cambiodenivel);
        Assert.Single(Tiempos("beep_nuevo_ritmo"));
        HastaBeep();
        HastaBeep();
        var beeps = TiemposBeep();
        // Beeps after the rhythm change are 0.9 to 0.95 s apart, faster than the 1 s per beat
        // checked in the fixed-rhythm test.
        Assert.InRange(beeps[^1] - beeps[^2], 0.9f, 0.95f);
    }

    [Fact]
    public void LaBaquetaEnSuTiempoHiereAlEnemigoYApagadaNo()
    {
        // Every played beat is type 1, which Prueba.Botones maps to Fire2, the right hand that
        // Golpe(false) uses.
        e.estatus.ritmodefault = new[] { 3, 1, 1, 1 };
        var enemigo = e.enemigo.GetComponent<EnemyPruebaEstatus>();
        e.Golpe(false);
        Motor.Frame();
        // Before the attack starts, a baqueta touching the enemy leaves its health untouched.
        Assert.Equal(100, enemigo.vida);
        Atacar();
        HastaBeep();
        e.Golpe(false);
        e.Esperar(0.1f);
        Assert.Equal(90, enemigo.vida);
        Assert.Equal(90f, enemigo.vidaesto.value);
        Assert.True(enemigo.GetComponentInChildren<ParticleSystem>().isPlaying);
        var texto = e.canvas.GetComponentInChildren<danotextscript>();
        Assert.Equal("-10", texto.texto.text);
        e.Esperar(1f);
        // The damage text is destroyed within a second; == counts a destroyed Object as null.
        Assert.True(texto == null);
    }

    [Fact]
    public void ElEnemigoQueTocaHiereUnaVezYEmpujaAlJugador()
    {
        var cara = e.ui.cara.hijo.GetComponent<Image>();
        Motor.Tocar(e.enemigo, e.jugador, 0.05f);
        e.Esperar(0.05f);
        // The player loses 50 from the 4950 + 50 start. The second contact falls inside
        // segundosInvencible (1 s) and costs nothing.
        Assert.Equal(4950, e.estatus.vida);
        Assert.Contains("♪ dolor_", salida.ToString());
        Assert.Equal("cara_dolor", cara.sprite.name);
        Assert.True(e.jugador.transform.position.y > 0f);
        Motor.Tocar(e.enemigo, e.jugador, 0.05f);
        e.Esperar(0.5f);
        Assert.Equal(4950, e.estatus.vida);
        Assert.Equal("cara_normal", cara.sprite.name);
        Assert.Equal(1.5f, e.ui.sangre.transform.localScale.x, 3);
        e.ui.modificarvida(50);
        e.Esperar(1f);
        Assert.Equal(1f, e.ui.sangre.transform.localScale.x, 3);
    }

    [Fact]
    public void ElGeneradorPoneUnEnemigoCercaYLoCambiaAlMorir()
    {
        var primero = e.enemigo;
        Assert.Equal("Enemigo(Clone)", primero.name);
        Assert.InRange(primero.transform.position.x, -70f, 70f);
        Assert.InRange(primero.transform.position.z, -70f, 70f);
        primero.GetComponent<EnemyPruebaEstatus>().vida = 0;
        Motor.Frame();
        // A dead enemy is destroyed on the next frame, and a fresh one with 100 health takes its
        // place.
        Assert.True(primero == null);
        Assert.Equal(100, e.enemigo.GetComponent<EnemyPruebaEstatus>().vida);
    }

    [Fact]
    public void UnRitmoFijoSeCuentaSeMuestraYSeJuega()
    {
        e.estatus.ritmodefault = new[] { 2, 1, 2, 0, 3 };
        Atacar();
        var cuenta = TiemposBeep();
        // The four count-in beeps (rhythm length minus one) span 3 s, so there is one beep per
        // second.
        Assert.InRange(cuenta[3] - cuenta[0], 2.98f, 3.02f);
        Assert.Equal(cuenta[4], Tiempos("golpe_der")[0]);
        var golpes = salida.ToString().Split('\n').Where(l => l.Contains("♪ golpe_")).Select(l => l.Split(' ')[2]);
        // Played beats 1, 2, 0, 3 map to right, left, none and both, in that order. Split(' ')[2]
        // takes the clip name from each "time ♪ clip" line.
        Assert.Equal(new[] { "golpe_der", "golpe_izq", "golpe_nada", "golpe_doble" }, golpes);
        Seguir(4);
        Assert.Equal(4, e.estatus.numbaquetas);
    }

    [Fact]
    public void LaBaquetaIzquierdaEmpujaComoLaDerecha()
    {
        e.estatus.ritmodefault = new[] { 2, 1, 2, 0, 3 };
        var cuerpo = e.enemigo.GetComponent<Rigidbody>();
        Atacar();
        HastaBeep();
        e.Golpe(false);
        Frame("Fire2");
        float derecha = cuerpo.velocity.z;
        HastaBeep();
        e.Golpe(true);
        Frame("Fire1");
        Assert.True(derecha > 0f);
        // Compared to one decimal place, the left hit's push along z must match the right hit's.
        Assert.Equal(derecha, cuerpo.velocity.z, 1);
    }
}
