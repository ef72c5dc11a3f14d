/*
 * Writes a smoothed frame time in milliseconds and frames per second each frame to the Text
 * component on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSmarcador : MonoBehaviour {

    float deltaTime = 0.0f;

    Text texto;

	void Start()
	{
		texto=GetComponent<Text>();
	}

	void Update()
	{
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		texto.text=text;
	}
}
