// Does the engine's part: builds the scene that Panel's fields point to, calls Start, turns typed
// commands into clicks and keys, runs a frame for each and prints what the screen shows.
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class Scena {
	public Panel panel;
	public Text[] menu;
	string[] nazwy = {"new","continue","save","load","facebook"};
	/// <summary>
	/// Creates a GameObject under rodzic, or at the root when rodzic is null, and leaves it
	/// inactive when aktywny is false, as the Sloty and Gra windows start.
	/// </summary>
	static GameObject Obiekt(string n,GameObject rodzic,bool aktywny = true){
		GameObject g = new GameObject(n);
		g.transform.SetParent(rodzic?.transform);
		g.SetActive(aktywny);
		return g;
	}
	static Text Napis(GameObject rodzic){return Obiekt("Text",rodzic).AddComponent<Text>();}
	/// <summary>
	/// Every Panel field is filled before panel.Start runs, because Start reads them. Gra holds
	/// Dialog, Decyzja, Postac and Tlo, so hiding Gra hides all of the game screen at once.
	/// </summary>
	public Scena(){
		panel = Obiekt("Panel",null).AddComponent<Panel>();
		GameObject m = Obiekt("Menu",null),s = Obiekt("Sloty",null,false),g = Obiekt("Gra",null,false);
		GameObject d = Obiekt("Dialog",g),w = Obiekt("Decyzja",g,false);
		menu = nazwy.Select(n => Napis(m)).ToArray();
		// Only one Text is placed under Sloty here, while Ekran reads twelve children of Sloty
		// when the slot window is shown.
		Napis(s);
		panel.okno = new GameObject[]{m,s,g};
		panel.tekst = new Text[]{Napis(d),Napis(d)};
		panel.tekstDecyzja = new Text[]{Napis(Obiekt("Przycisk",w)),Napis(Obiekt("Przycisk",w))};
		panel.obraz = new Image[]{Obiekt("Postac",g).AddComponent<Image>(),Obiekt("Tlo",g).AddComponent<Image>()};
		panel.obraz[0].sprite = new Sprite();
		panel.dym = Obiekt("Dym",m).AddComponent<ParticleSystem>();
		panel.scenariusz = (TextAsset)Resources.Load("Scenariusz",typeof(TextAsset));
		panel.Start();
	}
	/// <summary>
	/// Time advances by dt times timeScale, and waiting coroutines resume before any input, so a
	/// wait that ends within this frame fires first. Each command reaches Panel only when its
	/// window is active, then Update runs with Escape pressed only for "esc".
	/// </summary>
	public string Klatka(string k,float dt){
		Time.time += dt*Time.timeScale;
		MonoBehaviour.Wznow();
		string[] c = k.Split(' ');
		GameObject[] o = panel.okno;
		if(o[0].activeSelf)switch(c[0]){
			case "new":panel.NowaGra();break;
			case "continue":panel.Kontynuacja();break;
			// The same panel call serves both; the flag is true for "save" and false for "load".
			case "save":case "load":panel.UkazanieSlotow(k=="save");break;
			case "facebook":panel.FaceBook();break;
			case "hover":panel.Enter(menu[Array.IndexOf(nazwy,c[1])]);break;
		}
		if(c[0]=="slot"&&o[1].activeSelf)panel.Slot(o[1].transform.GetChild(int.Parse(c[1])));
		// An empty line or "next" advances the dialog only while Dialog and its parent Gra are
		// both active.
		if((k==string.Empty||k=="next")&&panel.tekst[0].transform.parent.gameObject.activeInHierarchy)panel.Akcja();
		// The button's parent is Przycisk and its grandparent is Decyzja, the panel that holds the
		// choices.
		if(c[0]=="choose"&&panel.tekstDecyzja[0].transform.parent.parent.gameObject.activeInHierarchy)panel.DokonanoDecyzji(int.Parse(c[1]));
		Input.klawisz = k=="esc"?KeyCode.Escape:KeyCode.None;
		panel.Update();
		return Application.zamkniete?"quit":Ekran();
	}
	public string Ekran(){
		GameObject[] o = panel.okno;
		// A menu item whose colour is not white is wrapped in asterisks, for example "*save*"
		// while it is hovered.
		if(o[0].activeSelf)return "[menu] "+string.Join(" ",nazwy.Select((n,i) => menu[i].color==Color.white?n:"*"+n+"*"))+", smoke "+(panel.dym.startColor==Color.white?"white":"red");
		if(o[1].activeSelf)return "[slots] "+string.Join(" | ",Enumerable.Range(0,12).Select(i => i+": "+o[1].transform.GetChild(i).GetComponentInChildren<Text>().text));
		Text[] t = panel.tekstDecyzja;
		// When Decyzja is shown the two choices are printed; otherwise the speaker and the line,
		// as "Anna: ...".
		return "[game] background "+Obraz(panel.obraz[1])+", portrait "+Obraz(panel.obraz[0])+"\n"+(t[0].transform.parent.parent.gameObject.activeSelf?"choose 0: "+t[0].text+" | choose 1: "+t[1].text:panel.tekst[0].text+": "+panel.tekst[1].text);
	}
	/// <summary>
	/// An image counts as shown only with a sprite and non-zero alpha; for example a sprite named
	/// Anna_calm at alpha 1 prints "Anna_calm", at alpha 0 "none".
	/// </summary>
	static string Obraz(Image i){return i.color.a>0&&i.sprite?i.sprite.name:"none";}
	static void Main(){
		Scena s = new Scena();
		Console.WriteLine(s.Ekran());
		Stopwatch z = Stopwatch.StartNew();
		// The stopwatch restarts after each command, so dt is the real time since the previous
		// line was read; input ends on end of stream or after the game quits.
		for(string k;!Application.zamkniete&&(k = Console.ReadLine())!=null;z.Restart())Console.WriteLine(s.Klatka(k.Trim(),(float)z.Elapsed.TotalSeconds));
	}
}
