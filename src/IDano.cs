/*
 * Event-system handler contract, so ExecuteEvents can dispatch damage and healing to implementers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IDano : IEventSystemHandler
{
	void recibirDano(int dano, int doble, Vector3 fuerza, ContactPoint[] contacts);

	void ganarVida(int ganavida);
}
