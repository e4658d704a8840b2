using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ObjectsBTests
{
	readonly List<string> lines = new List<string>();

	public ObjectsBTests()
	{
		Player.Reset(Directory.CreateTempSubdirectory().FullName);
		Player.Output = lines.Add;
	}

	// Opens Lab_NN as the level page does.
	void Open(int level)
	{
		Host.Commands.Start();
		StaticData.SetLevel(1, level - 1);
		Application.LoadLevel(1);
		Player.RunFrames(3);
	}

	[Fact]
	public void Scratch()
	{
		Open(int.Parse(System.Environment.GetEnvironmentVariable("OBL") ?? "9"));
		foreach (SteamPipe sp in Object.FindObjectsOfType(typeof(SteamPipe))) sp.gameObject.AddComponent<Spy>();
		foreach (string c in (System.Environment.GetEnvironmentVariable("OBC") ?? "list").Split(';')) Host.Commands.Run(c);
		for (int i = 0; i < int.Parse(System.Environment.GetEnvironmentVariable("OBN") ?? "0"); i++)
		{
			Player.Step();
			foreach (Projectile p in Object.FindObjectsOfType(typeof(Projectile))) lines.Add("shot " + p.transform.position + " v " + p.rigidbody.velocity + " t " + Time.time);
		}
		File.WriteAllLines("/tmp/ob/out.txt", lines);
	}
}
public class Spy : MonoBehaviour
{
	void OnCollisionEnter(Collision c) { Player.Print("enter " + name + " by " + c.gameObject.name + " layer " + c.gameObject.layer + " t " + Time.time); }
}
