/*
 * Toggles a linked SteamVent when hit by a layer-10 object, and shows the vent's state with two
 * lights. The vent is saved by its ID. SetData keeps that ID and OnDeserialized resolves it
 * through LevelReader.levelObjects.
 */
using System.Collections.Generic;

using UnityEngine;

public class SteamSwitch : LevelSaveable {
	public const string idVent = "vent";

	public SteamVent vent;
	public Renderer onLight;
	public Renderer offLight;
	public string hitSound = "bullet_metal";
	public string steamSound = "steam_vent";

	/// <summary>
	/// A value of -1 means no vent key was loaded, and the lookup is skipped.
	/// </summary>
	private int _ventID = -1;

	public override void OnPlay() {
		base.OnPlay();
		onLight.enabled = vent.on;
		offLight.enabled = !vent.on;
	}

	public override void OnDeserialized() {
		base.OnDeserialized();
		// Assign vent
		if(_ventID != -1) {
			// The as cast gives null if the object at that index is not a SteamVent.
			vent = LevelReader.levelObjects[_ventID] as SteamVent;
		}
	}

	// Save and load data
	public override Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> save = base.GetSaveData();
		if(vent) {
			save.Add(idVent, vent.ID);
		}

		return save;
	}
	public override void SetData(Dictionary<string, object> h) {
		base.SetData(h);

		if(h.ContainsKey(idVent)) {
			_ventID = GetInt(h, idVent);
		}
	}

	private void OnCollisionEnter(Collision other) {
		if(other.gameObject.layer == 10) {
			vent.on = !vent.on;
			SFXManager.PlaySound(hitSound);
			if(vent.on) {
				SFXManager.PlaySound(steamSound);
			}
			// The lights mirror vent.on after every toggle, just as OnPlay sets them.
			onLight.enabled = vent.on;
			offLight.enabled = !vent.on;
		}
	}
}
