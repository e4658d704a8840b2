/*
 * Keeps a static score in a GRHiddenInt that resets to 0 when the component wakes. AddPoints shows
 * each award as a pooled text mesh at the hit, angled along the shot; the text is held for a
 * second, shrunk away and returned to the pool. The static methods go through the last instance to
 * wake.
 */
using UnityEngine;
using System.Collections;

public class ScoreManager : MonoBehaviour
{
	public RecycleableObject scoreDisplay;
	
	static GRHiddenInt _score;
	static ScoreManager _instance;

	void Awake()
	{
		_score = new GRHiddenInt();
		_score.Value = 0;

		_instance = this;
	}
	
	public static int score
	{
		get { return _score.Value; }
		set { _score.Value = value; }
	}
	
	public static void AddPoints(int points, Vector3 position, Vector3 direction, bool headshot = false)
	{
		// The text is placed 2.1 units lower on z than the given position.
		position.z -= 2.1f;
		score += points;
		
		//update score display
		tk2dTextMesh scoreText = _instance.scoreDisplay.GetNext().GetComponent<tk2dTextMesh>();

		scoreText.transform.position = position;
		
		if (direction.x < 0) // Aiming to the Left.
		{
			// Flipping a leftward direction keeps the text from being drawn upside down.
			direction = -direction;
		}
		
		scoreText.transform.right = direction;
		
		if (headshot)
		{
			scoreText.text = "HEADSHOT!" + System.Environment.NewLine + points;
			scoreText.color = Color.yellow;
		}
		else
		{
			scoreText.text = points.ToString();	
			scoreText.color = Color.red;
		}
		
		scoreText.Commit();

		_instance.StartCoroutine(_instance.FadeScore(scoreText));
	}
	
	IEnumerator FadeScore(tk2dTextMesh scoreText)
	{
		float scoreDisplayDuration = 1f;
		float scoreFadeTime = 0.25f;

		Vector3 originalScale = scoreText.scale;

		yield return new WaitForSeconds(scoreDisplayDuration);
		
		float counter = scoreFadeTime;
		// The scale falls linearly to 0 over 0.25 s and is restored before freeing, so the pooled
		// mesh returns at full size.
		while (counter > 0)
		{
			float scale = counter/scoreFadeTime;
			scoreText.scale = new Vector3(scale * originalScale.x, scale * originalScale.y, 1f);
			scoreText.Commit();
			
			counter -= Time.deltaTime;
			yield return 0;
		}
		
		scoreText.scale = originalScale;
		scoreText.GetComponent<RecycleableObject>().Free();
	}
}
