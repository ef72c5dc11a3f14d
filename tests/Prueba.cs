using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Cada prueba juega sobre la escena del ejemplo y oye los sonidos en lo que se imprime.
public abstract class Prueba
{
    /// <summary>
    /// Console, Input and Motor are static, which is why the tests do not run in parallel.
    /// </summary>
    protected readonly StringWriter salida = new StringWriter();
    protected Escena e;

    protected Prueba()
    {
        Console.SetOut(salida);
        e = new Escena(1);
    }

    /// <summary>
    /// Each sound line is "time ♪ clip". The time is parsed invariantly, whatever the culture.
    /// </summary>
    protected float[] Tiempos(string clip) => salida.ToString().Split('\n')
        .Where(l => l.EndsWith("♪ " + clip)).Select(l => float.Parse(l.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture)).ToArray();

    /// <summary>
    /// Plain and strong beeps both mark a beat.
    /// </summary>
    protected float[] TiemposBeep() => Tiempos("beep").Concat(Tiempos("beep_fuerte")).OrderBy(t => t).ToArray();

    protected int Beeps() => TiemposBeep().Length;

    protected void HastaBeep()
    {
        int antes = Beeps();
        // Capped at 1000 frames (about 8.3 s at 120 fps), so a beep that never comes does not hang
        // the test.
        for (int i = 0; i < 1000 && Beeps() == antes; i++) Motor.Frame();
    }

    protected void Frame(params string[] botones)
    {
        foreach (var b in botones) Input.Pulsar(b);
        Motor.Frame();
        foreach (var b in botones) Input.Soltar(b);
        // The release frame lets the next press count as a new GetButtonDown.
        Motor.Frame();
    }

    // Suelta Fire1 y espera la cuenta y la demostración del ritmo.
    protected void Atacar()
    {
        Frame("Fire1");
        for (int i = 0; i < 2 * (e.estatus.ritmoactual.Length - 1); i++) HastaBeep();
    }

    // Botones que pide Estatus.ritmoactual: 1 Fire2, 2 Fire1, 3 los dos, 0 ninguno.
    protected static string[] Botones(int tipo) => tipo switch { 1 => new[] { "Fire2" }, 2 => new[] { "Fire1" }, 3 => new[] { "Fire1", "Fire2" }, _ => new string[0] };

    // Sigue el ritmo durante esos tiempos desde el primero del jugador.
    protected void Seguir(int tiempos)
    {
        for (int i = 0; i < tiempos; i++)
        {
            HastaBeep();
            // Skips index 0 and wraps, e.g. with Length 5, i = 4 gives index 1.
            Frame(Botones(e.estatus.ritmoactual[i % (e.estatus.ritmoactual.Length - 1) + 1]));
        }
        e.Esperar(0.2f);
    }
}
