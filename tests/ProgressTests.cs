using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ProgressTests
{
	readonly string dir = Directory.CreateTempSubdirectory().FullName;

	public ProgressTests()
	{
		Player.Reset(dir);
	}

	[Fact]
	public void HiddenIntKeptInPlayerPrefsAcrossRestart()
	{
		GRHiddenInt stars = new GRHiddenInt(null, "stars", 3);
		Assert.Equal(3, stars.Value);
		stars.Value = 7;
		stars.Save();
		PlayerPrefs.Save();
		Player.Reset(dir);
		Assert.Equal(7, new GRHiddenInt(null, "stars", 3).Value);
	}

	[Fact]
	public void DataFileKeepsValuesAcrossRestart()
	{
		GRDataFile file = new GRDataFile("savedata");
		GRHiddenInt coins = new GRHiddenInt(file, "coins");
		coins.Value = 1200;
		coins.Save();
		file.SetString("name", "zed");
		file.SetFloat("volume", 0.5f);
		file.Save();
		Player.Reset(dir);
		file = new GRDataFile("savedata");
		Assert.Equal(1200, new GRHiddenInt(file, "coins").Value);
		Assert.Equal("zed", file.GetString("name"));
		Assert.Equal(0.5f, file.GetFloat("volume"));
		Assert.False(file.HasKey("missing"));
	}
}
