/*
 * Computes a periodic wave plus drifting random noise and maps it into a trough-to-crest range;
 * Flicker keeps the noise state between Update calls.
 */
using UnityEngine;

[System.Serializable]
public class FlickerSettings
{
	public WaveFunction waveFunction;
	public float trough;
	public float crest = 1;
	public float frequency = 0.5f;
	public float phase;
	public float noise;
	public Vector2 noiseFrequency;
}

[System.Serializable]
public class Flicker
{
	public FlickerSettings settings;
	public float _noiseValue_01;
	public float _noiseValue_02;
	
	private float _noiseTime;
	private float _noiseFreq;
		
	public float Update()
	{
		// perc is the place in the current cycle, in [0,1); time 3, phase 0, frequency 0.5 gives
		// 1.5, then 0.5.
		float perc = (Time.time + settings.phase) * settings.frequency;
		perc -= Mathf.Floor(perc);
		
		float wave = 1;
		switch(settings.waveFunction)
		{
		case (WaveFunction.SIN):
			wave = Mathf.Sin(perc * 2 * Mathf.PI);
			break;
			
		case (WaveFunction.TRI):
			if(perc < 0.5)
			{
				wave = 4*perc - 1;
			}
			else
			{
				wave = -4*perc + 3;
			}
			break;

		case (WaveFunction.SQR):
			if(perc < 0.5)
			{
				wave = 1;
			}
			else
			{
				wave = -1;
			}
			break;
			
		case (WaveFunction.SAW):
			wave = perc;
			break;

		case (WaveFunction.INVSAW):
			wave = 1 - perc;
			break;
		}

		//determine noise, if any
		if(Time.time > _noiseTime)
		{
			_noiseValue_01 = _noiseValue_02;
			_noiseValue_02 = (Random.value*2-1) * settings.noise;
			_noiseFreq = Random.Range(settings.noiseFrequency.x, settings.noiseFrequency.y);
			_noiseTime = Time.time + _noiseFreq;
		}
		// Noise eases from the previous random value to the new one as the interval elapses, since
		// the lerp factor falls from 1 to 0.
		wave = wave + Mathf.Lerp(_noiseValue_02, _noiseValue_01, (_noiseTime-Time.time) / _noiseFreq);
		
		//scale to crest values
		float scale = (settings.crest-settings.trough)*0.5f;
		// With trough 0 and crest 1, scale and shift are both 0.5, so -1 maps to 0 and 1 to 1.
		float shift = (settings.crest+settings.trough)*0.5f;
		return wave * scale + shift;
	}
}
