/*
 * Reads commands from standard input, one per line until input ends, and plays them against the
 * scene, the simulated input and the engine stub, printing the screen on request.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Hace de Unity: construye la escena y lee órdenes de la entrada, una por línea.
var escena = new Escena(args.Length > 0 ? int.Parse(args[0]) : 1);
string linea;
while ((linea = Console.ReadLine()) != null)
{
    // Text after '#' is dropped, so blank or comment-only lines give no tokens and are skipped.
    string[] p = linea.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (p.Length == 0) continue;
    string resto = string.Join(" ", p.Skip(1));
    try
    {
        switch (p[0])
        {
            case "esperar": escena.Esperar(Numero(resto)); break;
            case "pulsar": Input.Pulsar(Valor(resto)); break;
            case "soltar": Input.Soltar(Valor(resto)); break;
            // The last word is the value and the words before it the axis name; with no arguments
            // the command itself is parsed as the number and fails.
            case "eje": Input.PonerEje(Valor(string.Join(" ", p.Skip(1).SkipLast(1))), Numero(p[^1])); break;
            case "golpe": escena.Golpe(resto switch { "der" => false, "izq" => true, _ => throw new FormatException() }); break;
            case "toque": Motor.Tocar(escena.enemigo, escena.jugador, Numero(resto)); break;
            case "ver": Console.Write(Motor.Pantalla()); break;
            default: Console.WriteLine($"orden desconocida: {p[0]}"); break;
        }
    }
    catch (FormatException)
    {
        Console.WriteLine($"falta un valor o no vale: {linea}");
    }
}

static string Valor(string s) => s.Length > 0 ? s : throw new FormatException();

static float Numero(string s) => float.Parse(s, CultureInfo.InvariantCulture);
