using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EventsScratch
{
	readonly ITestOutputHelper output;
	public EventsScratch(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Scratch()
	{
		var logs = new System.Collections.Generic.List<string>();
		using var game = Harness.Start();
		EngineLoop.LogHandler = (t, x) => logs.Add(t + ": " + x);
		var mode = Environment.GetEnvironmentVariable("EV_MODE") ?? "act";
		if (mode == "act") ActivitiesView.Create(null);
		if (mode == "load") {
			AssetLoader.loadMusic("UI_Level_Events", c => output.WriteLine("music " + (c != null)));
			AssetLoader.loadActivityBackground("event_bg_monthcard", c => output.WriteLine("bg " + (c != null)));
			AssetLoader.loadUiBackground("catalog_BG", c => output.WriteLine("catalog " + (c != null) + " t=" + Time.time)); AssetLoader.loadUiBackground("BG_for_UI", c => output.WriteLine("home " + (c != null)+ " t=" + Time.time));
			output.WriteLine("checkmusic " + App.CheckMusic("UI_Level_Events")); ArchiveProvider.instance.loadAssetbundle("backgrounds/ui/catalog_bg", LoadingPriority.Normal).onDone(i => output.WriteLine("archive ready=" + i.isArchiveReady + " canceled=" + i.isCanceled));
		}
		if (mode == "mail") ServerProxy.mailbox((r, m) => MailBoxView.CreateMailBox(m));
		if (mode == "gift") GiftBoxView.CreateGiftBox();
		if (mode == "meet") ActivitiesView.CreateSpecialMeet();
		game.Run(float.Parse(Environment.GetEnvironmentVariable("EV_WAIT") ?? "3"));
		var av = GameObject.Find("UI Root/ActivitiesView(Clone)/Upper/Grid"); output.WriteLine("upper children: " + (av == null ? -1 : av.transform.childCount) + " loading=" + ViewManager.instance.GetTopView()?.IsLoading);
		foreach (var step in (Environment.GetEnvironmentVariable("EV_STEPS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			if (step.StartsWith("type ")) { var p = step.Substring(5).Split('='); game.Type(p[0], p[1]); }
			else game.Click(step, 2f);
		}
		output.WriteLine(game.Screen); output.WriteLine("events=" + DataStore.saleEventTab.Count + " view=" + (GameObject.Find("UI Root").transform.childCount)); foreach (Transform t in GameObject.Find("UI Root").transform) output.WriteLine(t.name + " " + t.gameObject.activeSelf);
		foreach (var l in logs.Where(l => !l.Contains("banner") && !l.Contains("SetActivityIcon")).Take(40)) output.WriteLine(l);
		foreach (var e in EngineLoop.Exceptions.Where(e => !e.ToString().Contains("SetActivityIcon") && !e.ToString().Contains("HomeUIController")).Take(5)) output.WriteLine(e.ToString());
	}
}
