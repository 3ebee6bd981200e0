// Download all files (DownloadDialog, ArchiveProvider.downloadAllArchives) over the content service.
using System.IO;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	/// <summary>
	/// Path prefix of the download dialog's children as they appear in game.Screen; the asserts
	/// append a child name and, for a label, two spaces and its quoted text.
	/// </summary>
	const string Dialog = "DownloadDialog(Clone)/dialog/";

	/// <summary>
	/// Counts every file under the persistent data path, subfolders included, so a rise after the
	/// download shows that files were written there.
	/// </summary>
	static int Files() { return Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories).Length; }

	[Fact]
	public void DownloadAllFetchesEveryFileOnceAndThenHasNothingLeftToFetch()
	{
		using var game = Harness.Start();
		game.Click("SmallBtnGroupR/buttonMessage", 2f);
		int before = Files();
		game.Click("MenuUI(Clone)/Grid/downloadAllFilesBtn", 0f);
		// Waits up to 120 seconds of game time for the completed text; on failure the screen dump
		// is the message.
		Assert.True(game.RunUntil(() => game.Screen.Contains(GlobalString.DownloadCompleted), 120f), game.Screen);
		Assert.Contains(Dialog + "progressLabel  \"100%\"", game.Screen);
		Assert.True(Files() > before, game.Screen);
		game.Click(Dialog + "button", 1f);
		Assert.Null(game.Find(Dialog + "button"));
		// A second download finds everything already fetched and only reports that nothing needs
		// downloading.
		game.Click("MenuUI(Clone)/Grid/downloadAllFilesBtn", 2f);
		Assert.Contains(Dialog + "messageLabel  \"" + GlobalString.NoFileNeedToBeDownloaded + "\"", game.Screen);
		game.AssertNoExceptions();
	}
}
