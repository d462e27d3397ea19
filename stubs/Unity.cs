// A plain stand-in for the Unity engine, not Unity itself: only the UnityEngine members that src/ and example/ call.
using System.Collections;

namespace UnityEngine {
	public class Object {
		public virtual string name{get;set;}
		public static implicit operator bool(Object o){return o!=null;}
		public static Object Instantiate(Object o,Vector2 p,Quaternion q){return ((GameObject)o).Kopia();}
		/// <summary>
		/// Only detaches the object from its parent, unlike Unity, where Destroy removes the object
		/// and its components.
		/// </summary>
		public static void Destroy(Object o){((GameObject)o).transform.SetParent(null);}
	}
	public class GameObject : Object {
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> komponenty = new List<Component>();
		public GameObject(string n){name = n;transform = AddComponent<Transform>();}
		public T AddComponent<T>() where T:Component,new(){return Dodaj(new T());}
		T Dodaj<T>(T c) where T:Component{c.gameObject = this;komponenty.Add(c);return c;}
		public void SetActive(bool b){activeSelf = b;}
		/// <summary>
		/// Unlike Unity, activeInHierarchy is computed from parents on each read.
		/// </summary>
		public bool activeInHierarchy{get{return activeSelf&&(!transform.parent||transform.parent.gameObject.activeInHierarchy);}}
		internal GameObject Kopia(){
			GameObject g = new GameObject(name){activeSelf = activeSelf};
			foreach(Component c in komponenty)if(!(c is Transform))g.Dodaj(c.Kopia());
			foreach(Transform d in transform.dzieci)d.gameObject.Kopia().transform.SetParent(g.transform);
			return g;
		}
	}
	public class Component : Object {
		public GameObject gameObject;
		public override string name{get{return gameObject.name;}set{gameObject.name = value;}}
		public Transform transform{get{return gameObject.transform;}}
		internal Component Kopia(){return (Component)MemberwiseClone();}
		public T GetComponentInChildren<T>() where T:Component{
			foreach(Component c in gameObject.komponenty)if(c is T t)return t;
			foreach(Transform d in transform.dzieci){T t = d.GetComponentInChildren<T>();if(t!=null)return t;}
			return null;
		}
	}
	public class Transform : Component {
		public Transform parent;
		internal List<Transform> dzieci = new List<Transform>();
		public void SetParent(Transform p){if(parent)parent.dzieci.Remove(this);parent = p;if(p)p.dzieci.Add(this);}
		public Transform GetChild(int i){return dzieci[i];}
	}
	public class MonoBehaviour : Component {
		static List<IEnumerator> czekajace = new List<IEnumerator>();
		public void StartCoroutine(IEnumerator e){if(e.MoveNext())czekajace.Add(e);}
		// Resumes each coroutine whose WaitForSeconds has passed in scaled time.
		public static void Wznow(){foreach(IEnumerator e in czekajace.ToArray())if(((WaitForSeconds)e.Current).koniec<=Time.time&&!e.MoveNext())czekajace.Remove(e);}
	}
	public class WaitForSeconds {
		internal float koniec;
		public WaitForSeconds(float s){koniec = Time.time+s;}
	}
	public class HideInInspector : Attribute {}
	public class TextAsset : Object {public string text;}
	public class Sprite : Object {}
	public class ParticleSystem : Component {
		public Color startColor;
		/// <summary>
		/// Both do nothing in this stub, unlike Unity, where Simulate advances the particles and
		/// Play starts emitting.
		/// </summary>
		public void Simulate(float t){}
		public void Play(){}
	}
	public class Camera {
		/// <summary>
		/// aspect stays zero here, unlike Unity, where it follows the screen's width and height.
		/// </summary>
		public static Camera main = new Camera();
		public float aspect;
	}
	public record struct Vector2(float x,float y);
	public struct Quaternion {public static Quaternion identity;}
	public record struct Color(float r,float g,float b,float a){
		public static Color white = new Color(1,1,1,1),red = new Color(1,0,0,1);
	}
	public record struct Color32(byte r,byte g,byte b,byte a){
		public static implicit operator Color(Color32 c){return new Color(c.r/255f,c.g/255f,c.b/255f,c.a/255f);}
	}
	public enum KeyCode {None,Escape}
	public static class Input {
		public static KeyCode klawisz;
		/// <summary>
		/// True on every call while klawisz is set, which Klatka resets each frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode k){return k==klawisz;}
	}
	public static class Time {public static float timeScale = 1,time;}
	public static class Application {
		public static bool zamkniete;
		public static void Quit(){zamkniete = true;}
		public static void OpenURL(string url){Console.WriteLine("OpenURL "+url);}
	}
	public static class Resources {
		public static Object Load(string p,Type t){
			string f = Path.Combine(AppContext.BaseDirectory,"Resources",p)+(t==typeof(Sprite)?".png":".txt");
			if(!File.Exists(f))return null;
			if(t==typeof(Sprite))return new Sprite{name = Path.GetFileName(p)};
			return new TextAsset{name = Path.GetFileName(p),text = File.ReadAllText(f)};
		}
		public static Object[] LoadAll(string p){
			return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory,"Resources",p)).Select(f => Load(p+"/"+Path.GetFileNameWithoutExtension(f),typeof(Sprite))).ToArray();
		}
	}
	// Kept in a file beside the build, so that saves outlive the program.
	public static class PlayerPrefs {
		static string plik = Path.Combine(AppContext.BaseDirectory,"PlayerPrefs.txt");
		static Dictionary<string,string> Wczytaj(){
			return File.Exists(plik)?File.ReadAllLines(plik).Select(l => l.Split('\t')).ToDictionary(l => l[0],l => l[1]):new Dictionary<string,string>();
		}
		public static string GetString(string k){return Wczytaj().GetValueOrDefault(k,string.Empty);}
		public static void SetString(string k,string v){
			Dictionary<string,string> d = Wczytaj();
			d[k] = v;
			File.WriteAllLines(plik,d.Select(p => p.Key+"\t"+p.Value));
		}
		public static int GetInt(string k){return int.TryParse(GetString(k),out int i)?i:0;}
		public static void SetInt(string k,int v){SetString(k,v+string.Empty);}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Component {public Color color = Color.white;}
	public class Text : Graphic {public string text;}
	public class Image : Graphic {public Sprite sprite;}
}
