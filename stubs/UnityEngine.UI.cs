// Stand-in for Unity's UI components (namespace UnityEngine.UI): the fields that src/ and the example use.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Slider : Behaviour { }
}
