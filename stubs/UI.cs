// Stand-in for Unity's UnityEngine.UI and UnityEngine.EventSystems, and for the Standard Assets' CrossPlatformInput: only what the game calls.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
        internal override string Ver() => FormattableString.Invariant($"Text \"{text}\" a={color.a:F2}");
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override string Ver() => FormattableString.Invariant($"Image {sprite?.name} a={color.a:F2}");
    }

    public class Slider : Behaviour
    {
        float valor;
        public float minValue, maxValue = 1f;
        public float value { get => valor; set => valor = Mathf.Clamp(value, minValue, maxValue); }
        internal override string Ver() => FormattableString.Invariant($"Slider {valor:F2}");
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class BaseEventData { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Every component of type T receives the event, enabled or not, while Unity's
            // ExecuteEvents skips disabled behaviours.
            T[] receptores = target.GetComponents<T>();
            foreach (T r in receptores) functor(r, eventData);
            return receptores.Length > 0;
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
