/*
 * Runs a line-by-line scripted story from a semicolon-separated text asset, showing a speaker
 * portrait, a background and dialogue, with two-button decision prompts, side passages and twelve
 * save slots. Akcja picks the next line, either from the main script (etap) or from a block of the
 * companion "Przyszlosc" asset (etapPrzyszlosc, steered by the code in dane[2]), and passes it to
 * Aktualizacja, which may open a decision that DokonanoDecyzji records in decyzje before resuming.
 * Okno switches windows and pauses scaled time outside window 0. Slot saves or restores this state
 * through PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class Panel : MonoBehaviour {
	public Image[] obraz;
	public Text[] tekst;
	public Text[] tekstDecyzja;
	public GameObject[] okno;
	public ParticleSystem dym;
	public TextAsset scenariusz;
	public int etap;
	public int etapPrzyszlosc;
	[HideInInspector]public bool blokada;
	/// <summary>
	/// Four entries: speaker name, pose, a three-character side-passage code (block, variant,
	/// step), and background.
	/// </summary>
	string[] dane;
	/// <summary>
	/// Slot index in decyzje awaiting a choice, or -1 when no decision panel is open.
	/// </summary>
	int decyzja = -1;
	/// <summary>
	/// Four strings, each a run of choice digits; one digit is appended per decision.
	/// </summary>
	string[] decyzje;
	TextAsset scenariuszDecyzje;
	[HideInInspector]public int stareOkno = -1;
	Text staryTekst;
	/// <summary>
	/// When true, the next slot click saves instead of loading.
	/// </summary>
	bool zapis;
	string[] zawartosc;
	string[] zawartoscPrzyszlosc;
	public virtual void Start() {
		Camera.main.aspect = 16.0f/9.0f;
		zawartosc = scenariusz.text.Split(new char[]{'\n'});
		scenariuszDecyzje = (TextAsset)Resources.Load(scenariusz.name+"Decyzje",typeof(TextAsset));
		zawartoscPrzyszlosc = ((TextAsset)Resources.Load(scenariusz.name+"Przyszlosc",typeof(TextAsset))).text.Split(new char[]{'#'});
		Poczatek();
		Transform plansza = okno[1].transform;
		GameObject slot = plansza.GetChild(0).gameObject;
		for(int i=0;i<12;i++){
			// Two columns by six rows; for i=5 this gives x=3.1 and
			// y=2.9285715-2*1.1714286=0.5857143.
			Transform s = ((GameObject)Instantiate(slot,new Vector2(-3.1f+6.2f*(i%2),2.9285715f-(i/2*1.1714286f)),Quaternion.identity)).transform;
			s.SetParent(plansza);
			s.name = i+string.Empty;
			AktualizacjaSlot(s);
		}
		Destroy(slot);
		Okno(0);
		StartCoroutine(KolorDym());
		Resources.LoadAll("Bohaterka");
		Resources.LoadAll("Tlo");
	}
	public virtual IEnumerator KolorDym(){
		while(true){
			dym.startColor = Color.white;
			// WaitForSeconds uses scaled time, so the colour stops cycling while Okno holds
			// timeScale at 0.
			yield return new WaitForSeconds(5);
			dym.startColor = Color.red;
			yield return new WaitForSeconds(5);
		}
	}
	public virtual void Akcja(){
		if(blokada)return;
		string[] komenda;
		if(etapPrzyszlosc==0){
			if(etap==zawartosc.Length){
				Okno(0);
				return;
			}
			komenda = zawartosc[etap].Split(';');
		}else{
			string[] czlony = zawartoscPrzyszlosc[int.Parse(dane[2].Substring(0,1))].Split('\n');
			if(czlony.Length<=(etapPrzyszlosc+1)){
				etapPrzyszlosc = 0;
				Akcja();
				return;
			}
			komenda = czlony[etapPrzyszlosc].Split(';');
			// The third code digit is the stride, so a "2" plays every other line.
			etapPrzyszlosc += int.Parse(dane[2].Substring(2,1));
		}
		Aktualizacja(komenda);
	}
	public virtual void Aktualizacja(string[] czlon){
		// etap already points past the shown line, which is why saving subtracts one.
		if(etapPrzyszlosc==0)etap++;
		if(czlon[2]=="(O.O)"){
			// IdPrzyszlosci gives two digits and the pose column adds the stride digit; playback
			// then starts at line index 1 of that block.
			dane[2] = IdPrzyszlosci()+czlon[1];
			dane[1] = "-";
			if(czlon[1]=="1")dane[3] = "9";else dane[3] = "0";
			etapPrzyszlosc = 1;
			Akcja();
		}else{
			if(czlon[2]=="-//-"){
				Decyzja(new bool[]{false,true});
			}else if(czlon[2].Contains("*")){
				string[] b = czlon[2].Split('*');
				int a;
				if(etapPrzyszlosc==0){
					// b[0] names a decyzje slot and b[1] a digit position in it; with
					// decyzje[2]="1", "2*0*A*B" shows "B".
					a = int.Parse(decyzje[int.Parse(b[0])].Substring(int.Parse(b[1]),1));
					czlon[2] = b[a+2];
				}else{
					a = int.Parse(dane[2].Substring(1,1));
					czlon[2] = b[a];
				}
				// An empty branch skips straight to the following line.
				if(czlon[2]==string.Empty){
					Akcja();
					return;
				}
				if(czlon[1].Contains("*"))czlon[1] = czlon[1].Split('*')[a];
			}
			tekst[0].text = czlon[0];
			tekst[1].text = czlon[2];
			// Speaker is hidden whenever the side passage runs with a stride other than 1.
			if(etapPrzyszlosc>0&&dane[2].Substring(2,1)!="1")tekst[0].text = "???";
			// && binds tighter than ||, so a non-empty pose alone is enough to update the stored
			// state.
			if(czlon[1]!=string.Empty||czlon[0]!=dane[0]&&!ZabronionaNazwa(czlon[0])&&czlon[1]!="-"){
				if(!ZabronionaNazwa(czlon[0]))dane[0] = czlon[0];
				if(etapPrzyszlosc==0||int.Parse(dane[2].Substring(2,1))==1)dane[1] = czlon[1];
			}
			string n = dane[0]+"_"+dane[1];
			if(dane[1]!="-"){
				Sprite s = (Sprite)Resources.Load("Bohaterka/"+n,typeof(Sprite));
				if(s){
					// Reassigning only on a name change avoids resetting the same sprite; a
					// missing sprite leaves the portrait as it was.
					if(obraz[0].sprite.name!=n)obraz[0].sprite = s;
					obraz[0].color = new Color(obraz[0].color.r,obraz[0].color.g,obraz[0].color.b,1);
				}
			}else{
				obraz[0].color = new Color(obraz[0].color.r,obraz[0].color.g,obraz[0].color.b,0);
			}
			if(czlon[3].Length>0)dane[3] = czlon[3];
			n = dane[3];
			// The else pairs with the inner if: "0" hides the background, while an empty value
			// leaves it unchanged.
			if(n.Length>0)if(n!="0"){
				obraz[1].sprite = (Sprite)Resources.Load("Tlo/"+n,typeof(Sprite));
				obraz[1].color = new Color(obraz[1].color.r,obraz[1].color.g,obraz[1].color.b,1);
			}else{
				obraz[1].color = new Color(obraz[1].color.r,obraz[1].color.g,obraz[1].color.b,0);
			}
		}
	}
	/// <summary>
	/// Names that never replace the stored speaker, so the portrait keeps its previous owner.
	/// </summary>
	public virtual bool ZabronionaNazwa(string nazwa){
		return nazwa=="Lucas"||nazwa=="???"||nazwa==string.Empty||nazwa=="\"Bandit\"";
	}
	public virtual void Decyzja(bool[] widocznosc){
		tekst[0].transform.parent.gameObject.SetActive(widocznosc[0]);
		if(widocznosc[1]){
			// The total number of digits equals the number of decisions made, so the decisions
			// asset is read one line per decision, in order.
			int id = DecyzjaId(-1);
			string[] d = scenariuszDecyzje.text.Split('\n')[id].Split(';');
			decyzja = int.Parse(d[0]);
			tekstDecyzja[0].text = d[1];
			tekstDecyzja[1].text = d[2];
		}
		tekstDecyzja[0].transform.parent.parent.gameObject.SetActive(widocznosc[1]);
	}
	public virtual void DokonanoDecyzji(int i){
		decyzje[decyzja] += i+string.Empty;
		decyzja = -1;
		Decyzja(new bool[]{true,false});
		Akcja();
	}
	public virtual int DecyzjaId(int id){
		int wartosc = 0;
		int pierwszy,koniec;
		if(id>=0){
			pierwszy = id;
			koniec = id+1;
		}else{
			pierwszy = 0;
			koniec = decyzje.Length;
		}
		for(int i=pierwszy;i<koniec;i++)wartosc += decyzje[i].Length;
		return wartosc;
	}
	/// <summary>
	/// The vision (the slot of the last decision made), then the variant (the choice made there).
	/// </summary>
	public virtual string IdPrzyszlosci(){
		// Reads the line of the most recent decision, takes its slot, and returns that slot
		// followed by its last digit, e.g. "21".
		int id = int.Parse(scenariuszDecyzje.text.Split('\n')[DecyzjaId(-1)-1].Split(';')[0]);
		return id+decyzje[id].Substring(DecyzjaId(id)-1,1);
	}
	public virtual void Poczatek(){
		etap = 0;
		etapPrzyszlosc = 0;
		string[] komenda = zawartosc[etap].Split(';');
		dane = new string[]{komenda[0],komenda[1],string.Empty,komenda[3],};
		decyzje = new string[4];
		for(int i=0;i<decyzje.Length;i++)decyzje[i] = string.Empty;
	}
	public virtual void NowaGra(){
		if(decyzja>=0)Decyzja(new bool[]{true,false});
		Poczatek();
		Okno(2);
	}
	public virtual void Kontynuacja(){
		Slot(null);
	}
	public virtual void UkazanieSlotow(bool zapisywanie){
		Okno(1);
		zapis = zapisywanie;
	}
	/// <summary>
	/// A null transform means continue: the last used slot is reloaded only if nothing has been
	/// played yet; otherwise the current position is rewound one step so that Okno(2) replays the
	/// line on screen.
	/// </summary>
	public virtual void Slot(Transform obiekt){
		int id;
		bool automatyczny = false;
		if(obiekt)id = int.Parse(obiekt.name);else{
			id = PlayerPrefs.GetInt("Id");
			automatyczny = true;
		}
		if(zapis){
			// Nothing to save before the first line; the slot window stays open.
			if(etap==0){
				zapis = false;
				return;
			}
			PlayerPrefs.SetString(id+"Naglowek",System.DateTime.Now.ToString("HH:mm dd.MM.yyyy"));
			for(int i=0;i<4;i++){
				PlayerPrefs.SetString(id+"Decyzje"+i,decyzje[i]);
				PlayerPrefs.SetString(id+"Dane"+i,dane[i]);
			}
			int[] dodajOdejmij;
			if(etapPrzyszlosc==0)dodajOdejmij = new int[]{1,0,};
			else dodajOdejmij = new int[]{0,int.Parse(dane[2].Substring(2,1)),};
			PlayerPrefs.SetInt(id+"Etap",etap-dodajOdejmij[0]);
			PlayerPrefs.SetInt(id+"EtapPrzyszlosc",etapPrzyszlosc-dodajOdejmij[1]);
			PlayerPrefs.SetInt("Id",id);
			AktualizacjaSlot(obiekt);
		}else if(!automatyczny||etap==0){
			if(decyzja>=0)Decyzja(new bool[]{true,false});
			for(int i=0;i<4;i++){
				decyzje[i] = PlayerPrefs.GetString(id+"Decyzje"+i);
				dane[i] = PlayerPrefs.GetString(id+"Dane"+i);
			}
			etap = PlayerPrefs.GetInt(id+"Etap");
			etapPrzyszlosc = PlayerPrefs.GetInt(id+"EtapPrzyszlosc");
			PlayerPrefs.SetInt("Id",id);
		}else{
			int[] dodajOdejmij;
			if(etapPrzyszlosc==0)dodajOdejmij = new int[]{1,0,};
			else dodajOdejmij = new int[]{0,int.Parse(dane[2].Substring(2,1)),};
			etap -= dodajOdejmij[0];
			etapPrzyszlosc -= dodajOdejmij[1];
		}
		// With zapis still true after a save, Okno(2) returns to the game without advancing.
		Okno(2);
		zapis = false;
	}
	public virtual void AktualizacjaSlot(Transform obiekt){
		int id = int.Parse(obiekt.name);
		string d = PlayerPrefs.GetString(id+"Naglowek");
		Text t = obiekt.GetComponentInChildren<Text>();
		if(d.Length==0)t.text = "Empty";else t.text = d;
	}
	public virtual void Update(){
		if(blokada)return;
		if(Input.GetKeyDown(KeyCode.Escape))Okno(0);
	}
	public virtual void Okno(int i){
		okno[i].SetActive(true);
		if(stareOkno>=0)okno[stareOkno].SetActive(false);
		// Requesting the window that is already open, such as Escape on the menu, saves to the
		// last used slot and quits.
		if(stareOkno==i){
			zapis = true;
			Slot(okno[1].transform.GetChild(PlayerPrefs.GetInt("Id")));
			Application.Quit();
		}
		stareOkno = i;
		if(i==2&&!zapis)Akcja();
		if(i==0){
			// Prewarms the smoke so it appears already spread out.
			dym.Simulate(5);
			dym.Play();
			Time.timeScale = 1;
			zapis = false;
		}else Time.timeScale = 0;
	}
	public virtual void FaceBook(){
		Application.OpenURL("https://www.facebook.com/ExampleGameStudio/");
	}
	public virtual void Enter(Text tekst){
		// Keeps at most one text highlighted by restoring the previous one to white.
		if(staryTekst&&staryTekst!=tekst)Exit(staryTekst);
		tekst.color = new Color32(30,175,250,255);
		staryTekst = tekst;
	}
	public virtual void Exit(Text tekst){
		tekst.color = new Color32(255,255,255,255);
	}
}
