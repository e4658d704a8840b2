/*
 * Saves a list of piece indices as a count under idPiecesLength plus one entry per index under
 * idPieceBase followed by its position, and reads it back the same way. On play it builds the
 * pieces as children, choosing each prefab by its index.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Rails : LevelSaveable
{
	// keys
	public const string idPiecesLength = "pL";
	public const string idPieceBase = "p";

	// references
	public GameObject[] prefabs;
	public Vector3[] hookPoints;

	[HideInInspector]
	[SerializeField]
	protected int[] _pieces;

	public override Dictionary<string, object> GetSaveData ()
	{
		Dictionary<string, object> data = base.GetSaveData();

		data.Add(idPiecesLength, _pieces.Length);
		for (int i = 0; i < _pieces.Length; i++)
		{
			data.Add(idPieceBase + i, _pieces[i]);
		}

		return data;
	}

	public override void SetData(Dictionary<string, object> h)
	{
		base.SetData (h);

		_pieces = new int[LevelSaveable.GetInt(h, idPiecesLength)];
		for (int i = 0; i < _pieces.Length; i++)
		{
			_pieces[i] = LevelSaveable.GetInt(h, idPieceBase + i);
		}
	}

	public override void OnPlay ()
	{
		base.OnPlay();

		Vector3 localPosition = Vector3.zero;
		Transform trans = transform;

		for (int i = 0; i < _pieces.Length;i++)
		{
			int prefabId = _pieces[i];

			// Each index picks both a prefab and a hook point, and the offsets accumulate; e.g.
			// hook points of (1,0,0) place pieces at -1, -2 and -3 on x.
			localPosition -= hookPoints[prefabId];
			GameObject go = Instantiate(prefabs[prefabId]) as GameObject;

			go.transform.parent = trans;
			go.transform.localPosition = localPosition;
		}
	}
}
