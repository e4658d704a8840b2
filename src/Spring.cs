/*
 * Moves a float toward an equilibrium by a damped spring, one step per Update, with optional
 * clamping and one-step impulses.
 */
using UnityEngine;

public class Spring
{
    public float val;

    protected float _force;
    protected float _strength;
    protected float _elasticity;
    protected float _equilibrium;
    
    
    protected float _minValue;
    protected float _maxValue;
    protected float _addedForce;
    
    public Spring(float str, float els, float equ, float minVal = 0, float maxVal = 0)
    {
        _strength = str;
        _elasticity = els;
        _equilibrium = equ;
        _minValue = minVal;
        _maxValue = maxVal;
    }

    public void Update()
	{	
        float dist = _equilibrium - val;	
		// Elasticity carries part of the last step's force into this one.
		_force = dist * _strength + _force * _elasticity + _addedForce;
		val += _force * Time.deltaTime;
        // Equal bounds, as by default, turn clamping off.
        if (_minValue != _maxValue)
		    val = Mathf.Clamp(val, _minValue, _maxValue);
        // An added force acts for one step, then clears.
        _addedForce = 0;
	}
    
    public void AddForce(float force)
    {
        _addedForce += force;
    }
}
