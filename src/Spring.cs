/*
 * Smooths four per-wheel damping values toward their targets on each physics step. The getters
 * report how far each value still lags its target, clamped to a small range.
 */
using UnityEngine;

public class Spring : MonoBehaviour
{
	
	public float dampFL, dampFR, dampRL, dampRR;
	
	public float targetDampFL, targetDampFR, targetDampRL, targetDampRR;
	
	/// <summary>
	/// Because inertia plus k equals 1, each damp value settles exactly on its target.
	/// </summary>
	private float inertia = 0.9f;
	private float k = 0.1f;
	private float minDamp = -0.2f; 
	private float maxDamp = 0.2f;
	
	public Spring()
	{	
		
	}
    void Start()
    {

	}
	
	void FixedUpdate()
	{
		// Example: with a target of 1 starting from 0, dampFL becomes 0.1 and then 0.19.
		dampFL = dampFL * inertia + targetDampFL * k;
		dampFR = dampFR * inertia + targetDampFR * k;
		
		dampRL = dampRL * inertia + targetDampRL * k;
		dampRR = dampRR * inertia + targetDampRR * k;
		
	}
	
	
	public float getDampRL(){
		// Example: damp 0.1 against target 1 gives -0.9, which is clamped to -0.2.
		return Mathf.Min(maxDamp, Mathf.Max(minDamp, dampRL - targetDampRL));
		
	}
	
	public float getDampRR(){
		return Mathf.Min(maxDamp, Mathf.Max(minDamp, dampRR - targetDampRR));
		
	}
	
	public float getDampFR(){
		return Mathf.Min(maxDamp, Mathf.Max(minDamp, dampFR - targetDampFR));
		
	}
	
	public float getDampFL(){
		return Mathf.Min(maxDamp, Mathf.Max(minDamp, dampFL - targetDampFL));
		
	}
	
	public void jump(){
	}

    public float getY()
    {
        // Heights below zero are reported as 0.
        if (gameObject.transform.position.y < 0)
        {
            return 0;
        }
        else
        {
            return gameObject.transform.position.y;
        }
    }
}
