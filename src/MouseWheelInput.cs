/*
 * Sums vertical scroll every frame. Every 0.1 seconds after SetDelegate starts the coroutine, it
 * passes the sum to the delegate if its size exceeds 0.01, then resets it.
 */
using UnityEngine;
using System.Collections;
using System;

public class MouseWheelInput : MonoBehaviour 
{
	private float					itsWheelDelta = 0.0f;
	private Action<float>	itsWheelSignal;

	public void SetDelegate(Action<float> theWheelSignal)
	{
		itsWheelSignal = theWheelSignal;
		StartCoroutine("WheelInputSequence");
	}

	private IEnumerator WheelInputSequence()
	{
		while(true)
		{
			// 0.1秒おきに変移量の大きさを調べ（ある程度の大きさで）分配
			yield return new WaitForSeconds(0.1f);
			if(0.01f < Mathf.Abs(itsWheelDelta))
			{
				itsWheelSignal(itsWheelDelta);
			}
			itsWheelDelta = 0.0f;
		}
	}

	void Update ()
	{
		itsWheelDelta += Input.mouseScrollDelta.y;
	}
}
