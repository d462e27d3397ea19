/*
 * Each test drives a fresh Scena with text commands and compares the printed screen, reading the
 * dialog from the Scenariusz text resource. The constructor deletes the PlayerPrefs file and
 * clears the quit flag, so every test starts with empty slots and a running program. Time, Input,
 * Application, the coroutine list and the prefs file are all static or shared on disk, which is
 * why test parallelization is turned off. Gra passes a frame time of zero, so in-game time only
 * moves when a test calls Klatka with its own dt.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Testy {
	Scena s;
	const string Poczatek = "[game] background 1, portrait Anna_calm\nAnna: We have to leave the village tonight.";
	const string Lucas = "[game] background 1, portrait none\nLucas: Which road do we take, Anna?";
	public Testy(){
		File.Delete(Path.Combine(AppContext.BaseDirectory,"PlayerPrefs.txt"));
		Application.zamkniete = false;
		s = new Scena();
	}
	/// <summary>
	/// With no commands Gra returns the current screen; otherwise the screen after the last
	/// command, each run as one frame with zero time.
	/// </summary>
	string Gra(params string[] k){
		string e = s.Ekran();
		foreach(string x in k)e = s.Klatka(x,0);
		return e;
	}
	[Fact]
	public void StartOtwieraMenuIDwanascieSlotow(){
		Assert.Equal("[menu] new continue save load facebook, smoke white",s.Ekran());
		// Save from the menu opens twelve slots, all shown as Empty because the prefs file was
		// deleted.
		Assert.Equal("[slots] "+string.Join(" | ",Enumerable.Range(0,12).Select(i => i+": Empty")),Gra("save"));
	}
	[Fact]
	public void NowaGraZaczynaOdPierwszejLinii(){
		Assert.Equal(Poczatek,Gra("new"));
	}
	[Fact]
	public void DialogZmieniaUkrywaIZostawiaPostacITlo(){
		Assert.Equal(Lucas,Gra("new","next"));
		Assert.Equal("[game] background 2, portrait Anna_calm\nAnna: What was that? A dream?",Gra("","choose 0","","",""));
		Assert.Equal("[game] background none, portrait Anna_calm\n\"Bandit\": Stop right there!",Gra(""));
	}
	[Fact]
	public void DecyzjaWybieraWariantLubPomijaLinie(){
		Assert.Equal("[game] background 1, portrait Anna_calm\nchoose 0: Take the forest road | choose 1: Take the river road",Gra("new","",""));
		Assert.Equal("[game] background 2, portrait Anna_smile\nAnna: The forest road is quiet.",Gra("choose 0"));
		Assert.EndsWith("???: I see smoke over the trees.",Gra(""));
		// A new Scena reuses the static state and the prefs file, so only the game's position
		// starts again.
		s = new Scena();
		Assert.Equal("[game] background 2, portrait Anna_sad\nAnna: The river road is loud.",Gra("new","","","choose 1"));
		Assert.EndsWith("Lucas: I can hardly hear you over the water.",Gra(""));
	}
	[Fact]
	public void PrzyszloscKrok2I1(){
		Assert.Equal("[game] background none, portrait none\n???: I see the water rising.",Gra("new","","","choose 1","",""));
		Assert.EndsWith("???: Run!",Gra(""));
		Assert.EndsWith("Anna: What was that? A dream?",Gra(""));
		Assert.Equal("[game] background 9, portrait Anna_smile\nAnna: He will come back for us.",Gra("","","choose 1",""));
		Assert.Equal("[game] background 9, portrait Anna_smile\nLucas: I will not forget his face.",Gra(""));
		Assert.Equal("[game] background 2, portrait none\nAnna: We made it to the city.",Gra(""));
	}
	[Fact]
	public void NowaGraZPrzyszlosciIZDecyzji(){
		// Escape from a decision or from a later line returns to the menu, and New Game starts
		// again at the first line.
		Assert.Equal(Poczatek,Gra("new","","","choose 0","","esc","new"));
		Assert.Equal(Poczatek,Gra("","","esc","new"));
	}
	[Fact]
	public void ZapisDoSlotuPoczatekPomija(){
		// Picking a slot before any game was started leaves slot 0 Empty.
		Assert.StartsWith("[slots] 0: Empty",Gra("save","slot 0"));
		Assert.Equal(Poczatek,Gra("esc","new","esc","save","slot 3"));
		// After saving in game, slot 3 holds two-digit numbers in the form shown by the pattern,
		// not Empty.
		Assert.Matches("3: \\d\\d:\\d\\d \\d\\d",Gra("esc","save"));
	}
	[Fact]
	public void WczytanieWPrzyszlosciZamykaDecyzje(){
		string w = Gra("new","","","choose 0","");
		// Loading slot 1 after four more lines restores the exact screen saved, w.
		Assert.Equal(w,Gra("esc","save","slot 1","","","","","esc","load","slot 1"));
		Assert.EndsWith("???: Run!",Gra(""));
	}
	[Fact]
	public void KontynuacjaWGrzeIPoRestarcie(){
		Assert.Equal(Lucas,Gra("new","","esc","continue"));
		Gra("esc","save","slot 4","","esc");
		s = new Scena();
		// The second Scena continues from the line stored in the prefs file, since this test's
		// constructor ran only once.
		Assert.Equal(Lucas,Gra("continue"));
	}
	[Fact]
	public void EscapeOtwieraMenuAZMenuZapisujeIZamyka(){
		Assert.StartsWith("[menu]",Gra("new","","esc"));
		Assert.StartsWith("[menu]",Gra("save","esc"));
		// Escape in the menu quits, so Klatka returns "quit" instead of a screen.
		Assert.Equal("quit",Gra("esc"));
		Application.zamkniete = false;
		s = new Scena();
		// The quit from the menu left a save behind, which Continue reads after the restart.
		Assert.Equal(Lucas,Gra("continue"));
	}
	[Fact]
	public void KoniecOtwieraMenu(){
		Assert.EndsWith("Lucas: The end... for now.",Gra("new","","","choose 0","","","","","","choose 1","","","",""));
		Assert.StartsWith("[menu]",Gra(""));
	}
	[Fact]
	public void DymZmieniaKolorTylkoWMenu(){
		// Two five-second frames in the menu turn the smoke red and then back to white, driven by
		// waiting coroutines.
		Assert.EndsWith("smoke red",s.Klatka("",5));
		Assert.EndsWith("smoke white",s.Klatka("",5));
		s.Klatka("new",0);
		s.Klatka("",60);
		// Sixty seconds spent in the game leave the smoke white on return to the menu.
		Assert.EndsWith("smoke white",Gra("esc"));
	}
	[Fact]
	public void FaceBookOtwieraStrone(){
		StringWriter w = new StringWriter();
		// The stub's OpenURL writes to the console, so redirecting Console.Out captures the link.
		Console.SetOut(w);
		Gra("facebook");
		Assert.Contains("https://www.facebook.com/ExampleGameStudio/",w.ToString());
	}
	[Fact]
	public void NajechaniePodswietlaJedenNapis(){
		Assert.StartsWith("[menu] *new* continue save",Gra("hover new"));
		// Hovering save leaves new unmarked, so only one item is highlighted at a time.
		Assert.StartsWith("[menu] new continue *save*",Gra("hover save"));
	}
}
